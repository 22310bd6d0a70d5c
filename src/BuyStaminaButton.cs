/*
 * Runs the popup that spends the stone currency, either 1 stone to refill stamina or 50 to unlock
 * the stage of the current world. massage_button_onoff sets the popup text and which of five
 * buttons show for a numbered popup type. stamina_post_make and Buy_post_make check the balance
 * locally, record the request kind in _SelectPost.last_post and start StartPost. StartPost sends
 * the form, parses the JSON reply and, when result is 0, calls set_parametor to apply the
 * purchase. The shared flag blocks a second request until the current one finishes, and
 * staminaflag tells set_parametor which purchase it is applying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
public class Buy_stage_stamina_PostReqest :MonoBehaviour{
    public World_Config _Config;
	public User_DATA _User_DATA;
	public GameObject nowLoading;
	public Postrequests post;
    public FixedScrollRect _FixedScrollRect;
    public Popups  _Popup;
    public Download_PostReqest _Download_PostReqest;
	public StaminaController _StaminaController;
    public Text buy_massage;

	public UserSetting _UserSetting;
    public SelectPost _SelectPost;
    public GameObject buy_button;
    public GameObject store_button;
    public GameObject yes_button;
    public GameObject return_button;
    public GameObject ok_button;
    public SwchStartText _SwchStartText;
    public Attach_Music _Attach_Music;
    /// <summary>
    /// Set only by popup type 1 and sent as stage_id by Buy_post_make, so the type 1 popup must be
    /// shown before buying a stage.
    /// </summary>
    string crrent_stage;
    bool staminaflag;
    /// <summary>
    /// Busy guard: it is cleared when a request starts and set back to true on each exit path, so
    /// repeated clicks do nothing while a request is pending.
    /// </summary>
    bool  flag = true;

	public void massage_button_onoff(int type)
	{
		/*
		 * 1 => ステージ解放表示
		 * 2 => スタミナ回復表示　(確認)
		 * 3 => ステージ解放表示
		 * 4 => オトダマがありませんストアへ移動しますか？
		 * 5 => スタミナ回復表示
		 * 6 => スタミナMax時
		 * 7 => スタミナがない時（楽曲選択決定時
		 * 8 => ステージ未開放（楽曲選択時)
         * 9 => イベント報酬確認
		*/

		switch (type)
		{
			case 1:
				// Looks up the stage id for the current world, then that stage's name.
				buy_massage.text = "オトダマを50個消費して\n"+   _Config._MUSIC_DATA.stage_name[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]] + "を解放しますか？";
                crrent_stage = _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world];
				break;
			case 2:
				buy_massage.text = "オトダマを1個消費してスタミナを全回復させますか？";
				break;
			case 3:
				buy_massage.text = _Config._MUSIC_DATA.stage_name[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]] + "を解放しました。";
				break;
			case 4:
				buy_massage.text = "オトダマがありませんストアへ移動しますか？";  
			break;
			case 5:
				buy_massage.text = "スタミナを全回復しました。";  
			break;
			case 6:
				buy_massage.text = "これ以上スタミナを回復することはできません。";  
			break;
			case 7:
			buy_massage.text = "スタミナがありません。オトダマを1個消費してスタミナを全回復させますか？";  
			break;
            case 8:
                // The key is the selected music number minus one, turned back into a string, so a
                // selection of "5" shows the title stored under "4".
                buy_massage.text = _Config._MUSIC_DATA.Music_Title[(int.Parse(_Config._MUSIC_DATA.now_select_Music) - 1) + ""] + "をクリアしてください。";
                break;
            case 9:
                buy_massage.text = "イベント報酬を確認しました。プレゼントボックスを確認してください。";
                break;
		}

		// Types 3, 5, 6, 8 and 9 show only OK. Type 1 shows buy and return, 2 and 7 show yes and
		// return, and 4 shows store and return. Any other type leaves the text and buttons as they
		// were.
		switch (type)
		{
			case 1:
				buy_button.SetActive(true);
				store_button.SetActive(false);
				yes_button.SetActive(false);
				return_button.SetActive(true);
				ok_button.SetActive(false);
				break;
			case 2 :
				buy_button.SetActive(false);
				store_button.SetActive(false);
				yes_button.SetActive(true);
				return_button.SetActive(true);
				ok_button.SetActive(false);
				break;
			case 3 :
				buy_button.SetActive(false);
				store_button.SetActive(false);
				yes_button.SetActive(false);
				return_button.SetActive(false);
				ok_button.SetActive(true);
				break;
			case 4 :
				buy_button.SetActive(false);
				store_button.SetActive(true);
				yes_button.SetActive(false);
				return_button.SetActive(true);
				ok_button.SetActive(false);
				break;
			case 5 :
				buy_button.SetActive(false);
				store_button.SetActive(false);
				yes_button.SetActive(false);
				return_button.SetActive(false);
				ok_button.SetActive(true);
				break;
			case 6 :
				buy_button.SetActive(false);
				store_button.SetActive(false);
				yes_button.SetActive(false);
				return_button.SetActive(false);
				ok_button.SetActive(true);
				break;
			case 7:
				buy_button.SetActive(false);
				store_button.SetActive(false);
				yes_button.SetActive(true);
				return_button.SetActive(true);
				ok_button.SetActive(false);
				break;
            case 8:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                return_button.SetActive(false);
                ok_button.SetActive(true);
                break;
            case 9:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                return_button.SetActive(false);
                ok_button.SetActive(true);
                break;
		}

	}
    public void stamina_post_make()
    {
        if (!flag) return;
        flag = false;



        // With no stones, the store prompt opens and flag is restored so the button works again.
        if (_User_DATA.stone < 1)
        {
            massage_button_onoff(4); ;
            _Popup.OtherOpen();
            flag = true;
            return;
        }
        // Refilling at full stamina is refused locally and no request is sent.
        if (_User_DATA.stamina >= _User_DATA.max_stamina)
        {
            massage_button_onoff(6);
            _Popup.OtherOpen();
            flag = true;
            return;
        }

        // The stamina request records 3 here and the stage purchase records 2.
        _SelectPost.last_post = 3;


        staminaflag = true;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/user/stone/used";
        form.AddField("user_id", PlayerPrefs.GetString("user_id", "1"));
        byte[] rawData = form.data;

        StartCoroutine(StartPost(rawData, url));
    }
    public void Buy_post_make()
    {
        if (!flag) return;
         flag = false;

        // The balance for the stage purchase is read through _Config's user data rather than
        // _User_DATA.
        if (_Config._User_DATA.stone  < 50)
        {
            massage_button_onoff(4);;
            _Popup.OtherOpen();
            flag = true;
            return;
        }

        _SelectPost.last_post = 2;


        staminaflag = false;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/user/purchase/stage";
        Debug.Log(crrent_stage);
        form.AddField("stage_id", crrent_stage);
        byte[] rawData = form.data;

       
        StartCoroutine(StartPost(rawData, url));
    }
    IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);
        IEnumerator Post_Corutine = post.Post(rawData,url);
        Coroutine postcortuine = StartCoroutine(Post_Corutine);
        // Yielding the Coroutine waits until Post finishes, so Post_Corutine.Current then holds
        // Post's last yielded value, which is read as the reply text.
        yield return postcortuine;
        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject(Post_Corutine.Current as string);
        }
        catch
        {    nowLoading.SetActive(false); flag = true; yield break; }
        // 購入が拒否された（result が 0 以外）ときは何も反映せず、ボタンだけ使えるように戻す
        if ((int)jsondata["result"] == 0) set_parametor(jsondata);
        else flag = true;
        nowLoading.SetActive(false);
    }
    /// <summary>
    /// On a stamina refill, flag is set to true inside the first block, so the stage unlock block
    /// below is skipped. On a stage purchase, flag is still false, so only that block runs.
    /// </summary>
    void set_parametor(JsonData jsondata)
    {
       try    {
         if (staminaflag)
         {
             _UserSetting.change();
             _StaminaController.recoverMax();
			massage_button_onoff(5);
			_Popup.OtherOpen();
			_User_DATA.stone -=1;
			flag = true;
			_UserSetting.change();
         }

       }
        catch (System.NullReferenceException)
       { _User_DATA.stamina = _User_DATA.max_stamina;

          // Values are stored as strings, so stamina 30 and exp 120 are written as
          // {"stamina":"30","exp":"120"}.
          Dictionary<string, string> json = new Dictionary<string, string>() { { "stamina", "" + _User_DATA.stamina }, { "exp", "" + _User_DATA.experience } };
		string jsonstring = JsonMapper.ToJson(json);
		Save_Json.FileWrite("stamina",jsonstring);
         massage_button_onoff(5);
			_Popup.OtherOpen();
			_User_DATA.stone -=1;
			flag = true;
         }

	if (!flag)
	{
		        massage_button_onoff(3);
			    _Popup.OtherOpen();
                // The stage is marked purchased under crrent_stage, and 50 stones are taken from
                // the local balance after the server accepted the purchase.
                _Config._MUSIC_DATA.Stage_purchase[crrent_stage] = 1;
		        _User_DATA.stone -= 50;
                flag = true;
                _UserSetting.change();
                // Sets the start button text to 決定 in colour (5,156,229)/255, sets mode 0 and
                // shows the first start sprite.
                _SwchStartText.Start_Button_Text.color = new Color(5 / 255f, 156 / 255f, 229 / 255f);
                _SwchStartText.Start_Button_Text.text = "決定";
                _SwchStartText.mode = 0;
                _Attach_Music.Start_image.sprite = _Attach_Music.Start_sprites[0];

	}
    }
}
