/*
 * Sequences the results screen. Start loads the companion and user portraits and picks their frame
 * sprites by name. NextPhase moves a step counter forward and calls the matching ResultController
 * step, and those steps call NextPhase again when their animation or delay ends. Each call cancels
 * the running step and starts the next; counts past 10 do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sound;

public class Result_Events : MonoBehaviour {

    public PATH_DATA _PATH_DATA;

    public User_DATA _User_DATA;

    public Otogami_DATA _Otogami_DATA;

    public ResultController _ResultController;

    public Image My_Icon;

    public Image My_Icon_Frame;

    public Image My_Image;

    public Image User_Icon;

    public Image User_Icon_Frame;

    /// <summary>
    /// Starts at -1 so that the first NextPhase runs step 0.
    /// </summary>
    int Phase = -1;

    void Start () {

        
        // Array.Find returns null when no frame name matches, which leaves that frame image
        // without a sprite.
        Sprite[] icon_Frame = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
        AssetBundleCachingLoad.CallLoadSprite(My_Icon, _PATH_DATA.Tex_Otogami_Thum + _Otogami_DATA.My_Otogami_Number, "" + _Otogami_DATA.My_Otogami_Number, 0, this);
        My_Icon_Frame.sprite = System.Array.Find(icon_Frame, (sprite) => sprite.name.Equals(_Otogami_DATA.My_Icon_Frame_name));

        AssetBundleCachingLoad.CallLoadSprite(My_Image, _PATH_DATA.Tex_Otogami_Icon + _Otogami_DATA.My_Otogami_Number, "" + _Otogami_DATA.My_Otogami_Number, 0, this);

        AssetBundleCachingLoad.CallLoadSprite(User_Icon, _PATH_DATA.Tex_Otogami_Thum + _User_DATA.User_Icon_Otogami_Number, "" + _User_DATA.User_Icon_Otogami_Number, 0, this);
        User_Icon_Frame.sprite = System.Array.Find(icon_Frame, (sprite) => sprite.name.Equals(_User_DATA.User_Icon_Frame_name));

    }

	
    public void NextPhase()
    {
        Phase++;
        // Stopping first means a call made mid-animation skips the rest of that animation, and its
        // labels keep whatever they showed.
        _ResultController.stop_coroutine();
        switch (Phase)
        {
            case 0:
                _ResultController.Disition_countUP();
                break;


            case 1:
                _ResultController.Combo_countUP();
                break;

            case 2:
                _ResultController.Score_countUP();
                break;

            case 3:
                _ResultController.set_rank();
                break;

            case 4:
                _ResultController.popUp_getitem();
                break;

            case 5:
                _ResultController.User_EXP_countUP();
                break;

            case 6:
                _ResultController.User_coin_countUP();
                break;

            case 7:
                _ResultController.User_fragment_countUP();
                break;

            case 8:
                _ResultController.instantiate_recipe();
                break;

            case 9:
                _ResultController.popUp_getitem_EXP_countUP();
                break;

            case 10:
                _ResultController.return_button_On();
                break;

        }
        

    }



}
