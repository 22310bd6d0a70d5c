/*
 * Shows one creature's details on a canvas, sends protect, release, partner and save changes, and
 * keeps the shared list and local save files in step. A caller passes an id to View. View records
 * a request code on SelectPost and starts a coroutine that posts the id, parses the JSON reply
 * into API_Detail, and fills the icons, texts, experience gauge and button states. The protect,
 * release, partner and save paths all use the otogami_id and _API_Detail stored by that load, so a
 * detail load must finish before they run. Each request shows MyOtogamiController's shared loading
 * overlay and hides it again when the reply cannot be parsed or once it has been handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class DetailManager : MonoBehaviour
{
	[SerializeField] ResourceManager resource;
    [SerializeField]MyOtogamiController m_o_Controlelr;
	[SerializeField] private Image tex_Nor_Otogami;
	[SerializeField] private Image tex_icon,tex_frame;
	[SerializeField] private Image tex_partner_icon,tex_partner_frame;
	[SerializeField] private Image tex_conf_partner_icon,tex_conf_partner_frame;
	[SerializeField] private Image tex_release_icon,tex_release_frame;
	[SerializeField] Button b_Protect, b_Upgrade, b_Skill, b_Escape;
	[SerializeField] public Text t_Name,t_Name_label, t_Level, t_HP, t_ATK, t_DEF, t_SP;
	[SerializeField] Sprite s_Lock, s_UnLock;
	[SerializeField] public Slider gauge_exp;
    /// <summary>
    /// Id whose images were last loaded. RequestOtogamiDetail sets it only when a different id
    /// arrives, and the protect, release, partner and save paths send or look up this id.
    /// </summary>
    public string otogami_id;
    /// <summary>
    /// Last parsed detail reply. The protect coroutine and Skill_upgrade_post change its fields in
    /// place instead of reloading.
    /// </summary>
    public API_Detail _API_Detail;
	[SerializeField] Canvas detailCanvas, menuCanvas;
	[SerializeField]private UpgradeController _upgradeController;
    
    [SerializeField]GameObject ConfirmReleaseView,ReleaseView;
    [SerializeField]Text t_confirm;

    [SerializeField]GameObject view_partner,view_confirmPartner;

	[SerializeField]PATH_DATA m_path_data;
    [SerializeField]User_DATA m_user_data;
    [SerializeField]set_skill_data _set_skill_data;

    /// <summary>
    /// Skill_icons and Skill_level are indexed by the three skill slots 0 to 2. Skill_level_sprite
    /// is indexed by the level number, so level "2" picks element 2.
    /// </summary>
    public Image[] Skill_icons;
    public Image[] Skill_level;
    public Sprite[] Skill_level_sprite;

    /// <summary>
    /// Id passed to View and read by prePostOtogamiDetail.
    /// </summary>
    string m_id;

	[SerializeField]SelectPost m_selectPost;

	private string url_detail = "https://game-server.example/myotogami/detail/index";
	private string url_protect = "https://game-server.example/myotogami/detail/protect";
	private string url_release = "https://game-server.example/myotogami/detail/release";

	// Use this for initialization
	void Start ()
	{
		// The canvas stays hidden until a detail load finishes and enables it.
		detailCanvas.enabled = false;
        ConfirmReleaseView.SetActive(false);
        ReleaseView.SetActive(false);
    }

	public void View(string id)
	{
        m_id=id;
        prePostOtogamiDetail();
    }
    public void changeProtect()
    {
        prePostProtect();
    }

    public void releaseOtogami()
    {
        prePostRelease();
    }
    public void ViewUpgrade()
	{
		detailCanvas.enabled = false;
		menuCanvas.enabled = false;
		// Passes the currently loaded detail, so this needs a detail load first.
		_upgradeController.init(_API_Detail.otogami_info,otogami_id);
	}

    IEnumerator RequestOtogamiDetail(string id)
    {
        m_o_Controlelr.nowLoading.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("monster_id", id);
        byte[] rawData = form.data;
        IEnumerator Post_Coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_detail);
        // The reply text is read from the post enumerator's Current after the nested coroutine has
        // finished.
        yield return StartCoroutine(Post_Coroutine);
        API_Detail result;
        try
        {    
            result = JsonMapper.ToObject<API_Detail>((string)Post_Coroutine.Current);
        }catch
        {
            // An unparsable reply leaves the previous detail, the canvas state and otogami_id
            // untouched.
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }

    	if (result.result != 0)
        {
        }
        _API_Detail = result;
        // Fills the three skill slots. A missing list entry, a null skill or a level that will not
        // parse lands in the catch, which shows the skill sprite named "0" and hides that slot's
        // level image.
        for(int i=0; i<3; i++)
        {
            try{
                Skill_icons[i].sprite = Resources.Load<Sprite>(m_path_data.Tex_Skill + result.skill_list[i].skill_id);
                Skill_level[i].sprite = Skill_level_sprite[int.Parse(result.skill_list[i].skill_level)];
                Skill_level[i].enabled = true;
            }catch{
                Skill_icons[i].sprite = Resources.Load<Sprite>(m_path_data.Tex_Skill + "0");
                Skill_level[i].enabled = false;
            }
        }
        // Set Picture
        if (otogami_id != id)
        {
            // Images are reloaded only for a new id, so reopening the same creature keeps the
            // sprites already set.
            otogami_id = id;
            //Set Otogami Tenponer_Otogami Texture
            AssetBundleCachingLoad.CallLoadSprite(tex_icon, m_path_data.Tex_Otogami_Thum + _API_Detail.otogami_info.monster_number,string.Empty + _API_Detail.otogami_info.monster_number, 0, this);
            // Rank is parsed as an index into the frame sprites, so rank "3" picks element 3. The
            // same frame goes on every icon set below.
            tex_frame.sprite = resource.cache_frame_rearity[int.Parse(_API_Detail.otogami_info.rank)];

            //Set Otogami Nomlal_Otogami Texture
            AssetBundleCachingLoad.CallLoadSprite(tex_Nor_Otogami, m_path_data.Tex_Otogami_Icon + _API_Detail.otogami_info.monster_number,string.Empty + _API_Detail.otogami_info.monster_number, 0, this);

            //////partner icon 
            tex_partner_frame.sprite = resource.cache_frame_rearity[int.Parse(_API_Detail.otogami_info.rank)];
            AssetBundleCachingLoad.CallLoadSprite(tex_partner_icon, m_path_data.Tex_Otogami_Thum + _API_Detail.otogami_info.monster_number,string.Empty + _API_Detail.otogami_info.monster_number, 0, this);
            //release icon
            tex_release_frame.sprite = resource.cache_frame_rearity[int.Parse(_API_Detail.otogami_info.rank)];
            AssetBundleCachingLoad.CallLoadSprite(tex_release_icon, m_path_data.Tex_Otogami_Thum + _API_Detail.otogami_info.monster_number,string.Empty + _API_Detail.otogami_info.monster_number, 0, this);
             
            //confirm partner icon 
            tex_conf_partner_frame.sprite = resource.cache_frame_rearity[int.Parse(_API_Detail.otogami_info.rank)];
            AssetBundleCachingLoad.CallLoadSprite(tex_conf_partner_icon, m_path_data.Tex_Otogami_Thum + _API_Detail.otogami_info.monster_number,string.Empty + _API_Detail.otogami_info.monster_number, 0, this);

        }

        // Set Text
        t_Name.text = _API_Detail.otogami_info.monster_name;
        t_Name_label.text = _API_Detail.otogami_info.monster_name;
        t_Level.text = _API_Detail.otogami_info.curLv + " / " + _API_Detail.otogami_info.maxLv;
        t_HP.text = _API_Detail.otogami_info.hp;
        t_ATK.text = _API_Detail.otogami_info.attack;
        t_DEF.text = _API_Detail.otogami_info.defense;
        t_SP.text = _API_Detail.otogami_info.skill_point;

        // The gauge total is current plus next experience. For example, curExp 30 and nextExp 70
        // give 100, so the gauge shows 30. If both are zero, the division gives NaN.
        double exp = double.Parse(_API_Detail.otogami_info.curExp) + double.Parse(_API_Detail.otogami_info.nextExp);
        gauge_exp.value = (float)((double.Parse(_API_Detail.otogami_info.curExp) / exp) * 100);


        //Set Gauge & Protect Img
        Image protect_img = b_Protect.transform.GetComponent<Image>();
        // Protect "2" is the locked state: it shows the lock sprite and disables release. Any
        // other value counts as unlocked.
        if(_API_Detail.otogami_info.protect == "2")
        {
            protect_img.sprite = s_Lock;
            b_Escape.interactable = false;
        }else{
            protect_img.sprite = s_UnLock;
            b_Escape.interactable = true;
        }
        
        // The checks below only ever disable release, so any one of them blocks it: a list of one
        // or no creatures, the partner saved in User_icon, or a member of the saved team.
        if (resource.my_otogami_list.Count<=1){b_Escape.interactable = false;}

        try{
            string pertoner = Save_Json.FileLoad("User_icon");
            JsonData pertoner_data = JsonMapper.ToObject(pertoner);
            if((string)pertoner_data["id"]==otogami_id){b_Escape.interactable =false;}
        } catch{}


        // Team membership is read from the organization file saved for this user id.
        string jsontext = Save_Json.FileLoad("Otogami_organization_"+m_user_data.user_id);
		Organization jsondata = JsonMapper.ToObject<Organization>(jsontext);
        if(jsondata.otogami_list.Contains(otogami_id)){
            b_Escape.interactable = false;
        }

		detailCanvas.enabled = true;
        m_o_Controlelr.nowLoading.SetActive(false);
    }

    IEnumerator RequestChangeProtect()
    {
        m_o_Controlelr.nowLoading.SetActive(true);

        WWWForm form = new WWWForm();
        form.AddField("monster_id", otogami_id);
        // Toggles the state: "0" sends "2", and any other current value sends "0".
        string new_protect = "0";
        if(_API_Detail.otogami_info.protect=="0")
        {
            new_protect="2";
        }
        form.AddField("protect", new_protect);
        byte[] rawData = form.data;
        IEnumerator Post_Coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_protect);
        yield return StartCoroutine(Post_Coroutine);
        JsonData result;
        try
        {    
            result = JsonMapper.ToObject((string)Post_Coroutine.Current);
        }catch
        {
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }
        if ((int)result["result"] != 0)
        {
        }else
        {
            // On success, the new state is derived from the old one and written to both the loaded
            // detail and the shared list entry, which keeps them matched.
            Image protect_img = b_Protect.transform.GetComponent<Image>();
            if(_API_Detail.otogami_info.protect == "2"){
                protect_img.sprite = s_UnLock;
                _API_Detail.otogami_info.protect = "0";
                resource.my_otogami_list[otogami_id].protect="0";
            }else{
                protect_img.sprite = s_Lock;
                _API_Detail.otogami_info.protect = "2";
                resource.my_otogami_list[otogami_id].protect="2";
            }
        }

        // With exactly one creature the button is not re-enabled. As on the detail load, the saved
        // partner and team members stay unreleasable.
        if (resource.my_otogami_list.Count != 1)
        {
            if(_API_Detail.otogami_info.protect == "2")
            {
                b_Escape.interactable = false;
            }else{
                // An unprotected creature is releasable unless it is in the saved team or is the
                // saved partner.
                string jsontext = Save_Json.FileLoad("Otogami_organization_"+m_user_data.user_id);
                Organization jsondata = JsonMapper.ToObject<Organization>(jsontext);
                if(jsondata.otogami_list.Contains(otogami_id)){
                    b_Escape.interactable = false;
                }else{
                    b_Escape.interactable = true;
                }
                try{
                    string pertoner = Save_Json.FileLoad("User_icon");
                    JsonData pertoner_data = JsonMapper.ToObject(pertoner);
                    if((string)pertoner_data["id"]==otogami_id){b_Escape.interactable =false;}
                } catch{}
            }
        }
        // The list entry is set to the sent value only when the server accepted the change.
        if ((int)result["result"] == 0){resource.my_otogami_list[otogami_id].protect=new_protect;}
        m_o_Controlelr.nowLoading.SetActive(false);               
    }

    IEnumerator RequestReleaseOtogami()
    {
        m_o_Controlelr.nowLoading.SetActive(true);

        WWWForm form = new WWWForm();
        form.AddField("monster_id", otogami_id);
        byte[] rawData = form.data;
        IEnumerator Post_Coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_release);
        yield return StartCoroutine(Post_Coroutine);
        JsonData result;
        try
        {    
            result = JsonMapper.ToObject((string)Post_Coroutine.Current);
        }catch
        {
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }
        if ((int)result["result"] != 0)
        {
        }else{
                 
            // RemoveOtogami deletes the entry from the shared list and removes its nodes before
            // the views switch.
            List<string> released_ids= new List<string>();
            released_ids.Add(otogami_id);
            yield return StartCoroutine(m_o_Controlelr.RemoveOtogami(released_ids));
        }
        // These lines run for both a nonzero result and success, so the confirm view always closes
        // and ReleaseView opens.
        ConfirmReleaseView.SetActive(false);
        ReleaseView.SetActive(true);
        m_o_Controlelr.nowLoading.SetActive(false);

    }

    /// <summary>
    /// Saves the shown creature as the user's icon in the local User_icon file. The release checks
    /// later read that file's "id" back. The server post then runs in the background, and the
    /// overlay is hidden without waiting for its reply.
    /// </summary>
    public void SetPartner()
    {
        //自分のアイコンを指定オトガミにセットする
        m_o_Controlelr.nowLoading.SetActive(true);
        m_user_data.User_Icon_Otogami_Number = _API_Detail.otogami_info.monster_number;
        // The frame name is built from the rank, so rank "3" gives "sprite_frame_3".
        m_user_data.User_Icon_Frame_name = "sprite_frame_"+_API_Detail.otogami_info.rank;
        System.Collections.Generic.Dictionary<string,string> user_icon = new System.Collections.Generic.Dictionary<string, string>();
        user_icon.Add("image",m_user_data.User_Icon_Otogami_Number);
        user_icon.Add("icon",m_user_data.User_Icon_Otogami_Number);
        user_icon.Add("frame",m_user_data.User_Icon_Frame_name);
        user_icon.Add("id",otogami_id);
        Save_Json.FileWrite("User_icon",JsonMapper.ToJson(user_icon));

        // The new partner can no longer be released, which matches the User_icon check in the
        // loads.
        b_Escape.interactable =false;
        view_confirmPartner.SetActive(false);
        view_partner.SetActive(true);
        post_make();
        m_o_Controlelr.nowLoading.SetActive(false);
    }


    public void post_make()
    {
        // Request codes on SelectPost used in this class: 30 partner, 9 detail, 10 protect, 11
        // release.
        m_selectPost.last_post=30;
        WWWForm _form = new WWWForm();
        string _url = "https://game-server.example/myotogami/detail/partner";
        
        _form.AddField("monster_id",otogami_id);
       
        
        byte[] rawData = _form.data;

        StartCoroutine(StartPost(rawData,_url));
    }

    IEnumerator StartPost(byte[] rawData,string url)
    {
        IEnumerator Post_Corutine = m_o_Controlelr.m_postrequests.Post(rawData,url);
        yield return StartCoroutine(Post_Corutine);
        // The reply is parsed and then discarded, and a parse failure is ignored.
        try{
            JsonData jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }catch{}


    }

	public void prePostOtogamiDetail()
	{
		m_selectPost.last_post=9;
		StartCoroutine(RequestOtogamiDetail(m_id));
	}
    public void prePostProtect()
    {
        m_selectPost.last_post=10;
        StartCoroutine(RequestChangeProtect());
    }

    public void prePostRelease()
    {
        m_selectPost.last_post=11;
        StartCoroutine(RequestReleaseOtogami());
    }

    /// <summary>
    /// Writes the current detail into the saved team entry only when this creature is a team
    /// member. Otherwise nothing is written.
    /// </summary>
    public void save()
    {
        string jsontext = Save_Json.FileLoad("Otogami_organization_"+m_user_data.user_id);
        Organization jsondata = JsonMapper.ToObject<Organization>(jsontext);
        if(jsondata.otogami_list.Contains(otogami_id)){
            jsondata.organization[otogami_id] = _API_Detail;
            Save_Json.FileWrite("Otogami_organization_"+m_user_data.user_id,JsonMapper.ToJson(jsondata));
        }
    }
}
