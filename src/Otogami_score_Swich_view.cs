/*
 * Runs three sliding panels in sequence, with short delays so one panel finishes moving before the
 * next starts. view_menu records which sequence Onclick runs next. It is flipped at once, not when
 * the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Otogami_score_Swich_view : MonoBehaviour {
   public SlideInMenu _MenuView;
   public SlideInMenu _ScoreView;
   public SlideInMenu _AwakeView;

    public bool view_menu = true;

    public void Onclick()
    {
        // When true: MenuView.SlideIn, then ScoreView.SlideIn 0.4 s later. When false:
        // ScoreView.SlideOut, then MenuView.SlideOut 0.3 s later.
        if (view_menu)
        {
            StartCoroutine(wait_menuSlideOut());
            view_menu = false;
        }
        else
        {
            StartCoroutine(wait_menuSlideIn());
            view_menu = true;
        }
    }

    public void Onclick_awake(bool open_awake)
    {
        // Opening leaves view_menu unchanged; closing sets it true, as the menu's slide-out
        // sequence does.
        if (open_awake)
        {
            StartCoroutine(wait_Awake_anime());
        }
        else
        {
            StartCoroutine(return_Awake_anime());
            view_menu = true;
        }
    }

    IEnumerator wait_Awake_anime()
    {
        _ScoreView.SlideOut();
        yield return new WaitForSeconds(0.4f);
        _AwakeView.SlideIn();
        yield return 0;
    }

    IEnumerator return_Awake_anime()
    {
        _AwakeView.SlideOut();
        yield return new WaitForSeconds(0.4f);
        _MenuView.SlideOut();
        yield return 0;
    }

    IEnumerator wait_menuSlideOut()
    {
        _MenuView.SlideIn();
        yield return new WaitForSeconds(0.4f);
        _ScoreView.SlideIn();
        yield return 0;
    }

    IEnumerator wait_menuSlideIn()
    {
        _ScoreView.SlideOut();
        yield return new WaitForSeconds(0.3f);
        _MenuView.SlideOut();
        yield return 0;
    }
}
