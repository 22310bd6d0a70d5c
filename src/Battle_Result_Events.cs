/*
 * Sets up the portrait side of the result screen and owns the phase counter that sequences
 * Battle_ResultController. Start picks icon frames from Resources by sprite name and requests four
 * character images from asset bundles, all at version 0. Each NextPhase call runs one controller
 * step, and the controller calls back when that step is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_Result_Events : MonoBehaviour
{
    //各データ情報
    public PATH_DATA _PATH_DATA;
    public User_DATA _User_DATA;
    public Otogami_DATA _Otogami_DATA;
    //フェーズ管理
    public Battle_ResultController _ResultController;
    //自分のアイコン
    public Image My_Icon_Frame, My_Image;
    //ユーザーのアイコン
    public Image User_Icon, User_Icon_Frame, CharacterImage;
    //敵のキャラクター画像
    public Image Enemy_CharacterImage;
    //ユーザーの名前
    public Text User_name;
    //敵の名前
    public Text Enemy_name;

    //現在のフェーズ
    int Phase = -1;

    // Use this for initialization
    void Start()
    {
        //フレーム画像から名前で検索
        Sprite[] Icon_Frame_Sprite = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
        // Array.Find yields null when no frame sprite has the stored name, which leaves the Image
        // without a sprite.
        My_Icon_Frame.sprite = System.Array.Find(Icon_Frame_Sprite, (Sprite sprite) =>
        {
            return sprite.name.Equals(_Otogami_DATA.My_Icon_Frame_name);
        });
        //アセットバンドルからロードしてくる
        AssetBundleCachingLoad.CallLoadSprite(My_Image, _PATH_DATA.Tex_Otogami_Thum + _Otogami_DATA.My_Otogami_Number, "" + _Otogami_DATA.My_Otogami_Number, 0, this);
        // These loads run as coroutines on this component and finish after Start returns.
        AssetBundleCachingLoad.CallLoadSprite(User_Icon, _PATH_DATA.Tex_Otogami_Thum + _User_DATA.User_Icon_Otogami_Number, "" + _User_DATA.User_Icon_Otogami_Number, 0, this);
        User_Icon_Frame.sprite = System.Array.Find(Icon_Frame_Sprite, (Sprite sprite) =>
        {
            return sprite.name.Equals(_User_DATA.User_Icon_Frame_name);
        });
        //アセットバンドルからロードしてくる
        AssetBundleCachingLoad.CallLoadSprite(CharacterImage, _PATH_DATA.Tex_Otogami_Icon + _Otogami_DATA.My_Otogami_Number, "" + _Otogami_DATA.My_Otogami_Number, 0, this);
        //アセットバンドルからロードしてくる
        AssetBundleCachingLoad.CallLoadSprite(Enemy_CharacterImage, _PATH_DATA.Tex_Otogami_Icon + _Otogami_DATA.Enemy_Otogami_Number, "" + _Otogami_DATA.Enemy_Otogami_Number, 0, this);
        //名前諸々
        User_name.text = _User_DATA.user_name;
        Enemy_name.text = _Otogami_DATA.Enemy_Otogami_Name;
    }

    #region フェーズ管理
    public void NextPhase()
    {
        // The first call moves Phase from -1 to 0; calls after phase 8 match no case and do
        // nothing.
        Phase++;
        switch (Phase)
        {
            case 0:
                _ResultController.Disition_countUP();
                break;
            case 1:
                _ResultController.Combo_countUP();
                break;
            case 2:
                _ResultController.popUp_getitem();
                break;
            case 3:
                _ResultController.User_EXP_countUP();
                break;
            case 4:
                _ResultController.User_coin_countUP();
                break;
            case 5:
                _ResultController.User_fragment_countUP();
                break;
            case 6:
                _ResultController.instantiate_recipe();
                break;
            case 7:
                _ResultController.popUp_getitem_EXP_countUP();
                break;
            case 8:
                _ResultController.return_button_On();
                break;
        }
    }
    #endregion
}
