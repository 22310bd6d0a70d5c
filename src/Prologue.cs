/*
 * On first run, shows a full-screen prologue. The tutorial save's home[0] flag skips it. Otherwise
 * each splash image is shown for six seconds in turn, the tutorial controller is switched on, and
 * the overlay fades out over 100 frames before it is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Prologue : MonoBehaviour
{
    public GameObject _Prologue;
    //ここにはスプラッシュ画像
    public GameObject[] Splash;
    //ここにはチュートリアルの画像
    public GameObject Tutorial_Controller;
    //map       home        play        total
    //[0-3-1]   [4]         [6-8]       [9-10]
    Image image;
    void Start()
    {
        string data = Save_Json.FileLoad("tutorial");
        JsonData json = JsonMapper.ToObject(data);
        if ((bool)json["home"][0])
        {
            return;
        }
        _Prologue.SetActive(true);
        image = _Prologue.GetComponent<Image>();


        StartCoroutine(wait_Splash());
    }

    IEnumerator wait_Splash()
    {
        //ここ全てのスプラッシュ画像が表示されてから
        for(int i = 0; i < Splash.Length; i++)
        {
            Splash[i].SetActive(true);
            // Earlier splashes are not switched off here, so each later one is shown over them.
            yield return new WaitForSeconds(6);

        }
        //全てのチュートリアル画像を入れ込む
        Tutorial_Controller.SetActive(true);
        for (int i = 0; i < 100; i++)
        {
            //徐々に透明にしていく
            image.color = new Color(1, 1, 1, (99 - i) / 99f);
            yield return 0;
        }

        _Prologue.SetActive(false);
    }
}
