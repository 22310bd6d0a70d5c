/*
 * Toggles slide-in config panels. Onclick alternately opens the menu panel and then the given
 * panel, or closes them in reverse order. nextOnclick swaps the current panel for a second one and
 * then back. now_view, set by Onclick, is the panel that nextOnclick hides or restores, so Onclick
 * must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Config_swich_view : MonoBehaviour {
    public SlideInMenu _menu_view;
    private SlideInMenu now_view;
    /// <summary>
    /// Each flag flips on every call, so calls alternate between open and close whichever object is
    /// passed.
    /// </summary>
    private bool show_menu = true;
    private bool show_next = true;

    public void Onclick(GameObject obj){
        var view = obj.GetComponent<SlideInMenu>();
        now_view = view;//nextで使う
        if(show_menu){
            StartCoroutine(open(view));
            show_menu = false;
        }else{
            StartCoroutine(close(view));
            show_menu = true;
        }
    }
    public void nextOnclick(GameObject obj){
        var view = obj.GetComponent<SlideInMenu>();
        if(show_next){
            StartCoroutine(next_open(view));
            show_next = false;
        }else{
            StartCoroutine(next_close(view));
            show_next = true;
        }
    }
    private IEnumerator open(SlideInMenu view){
        _menu_view.SlideIn();
        yield return new WaitForSeconds(0.4f);
        view.SlideIn();

        yield return 0;
    }
    private IEnumerator close(SlideInMenu view){
        view.SlideOut();
        yield return new WaitForSeconds(0.3f);
        _menu_view.SlideOut();

        yield return 0;
    }
    private IEnumerator next_open(SlideInMenu view){
        // Hides the panel that Onclick last opened; after 0.4 seconds the new panel slides in.
        now_view.SlideOut();
        yield return new WaitForSeconds(0.4f);
        view.SlideIn();
        yield return 0;
    }
    private IEnumerator next_close(SlideInMenu view){
        view.SlideOut();
        yield return new WaitForSeconds(0.3f);
        now_view.SlideIn();

        yield return 0;
    }
}
