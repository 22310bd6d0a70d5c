/*
 * Drives the upgrade screen for one creature. init fills the current column and, from the same
 * status, the estimate column. Material is chosen through UpgradeListController, whose estimation
 * reply comes back through set_est_result to update the estimate column and the resource slots.
 * Upgrade posts the synthesis request, removes the consumed creatures, reinitializes from the
 * returned status and copies that status into the detail view. init must run first, because every
 * view reads otogami_info_cur and otogami_info_est.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : MonoBehaviour {
    
    [SerializeField] PATH_DATA m_path_data;
    /// <summary>
    /// Status before the upgrade; only init replaces it.
    /// </summary>
    API_Upgrade_Estimation otogami_info_cur;
    /// <summary>
    /// Estimated result; it starts as the current status and is replaced by each estimation reply.
    /// </summary>
    API_Upgrade_Estimation otogami_info_est;
    [SerializeField] MyOtogamiController m_o_controller;
    /// <summary>
    /// Ids of the creatures chosen as material, in the order the resource slots show them.
    /// </summary>
    public List<string> r_otogami_list;
    [SerializeField] ResourceManager resource;
    [SerializeField] UpgradeListController _upgradeListController;

    [SerializeField] Button button_resource;
    [SerializeField] Button button_confirm;

    [SerializeField] Text curLV;
    [SerializeField] Text nextLv;
    [SerializeField] Text curATK;
    [SerializeField] Text nextATK;
    [SerializeField] Text curDEF;
    [SerializeField] Text nextDEF;
    [SerializeField] Text curHP;
    [SerializeField] Text nextHP;
    [SerializeField] Text curEXP;
    [SerializeField] Text maxEXP;
    [SerializeField] Text getExp;

    [SerializeField] Text text_money;
    [SerializeField] Text text_name;
    [SerializeField] Text text_confirm;

    [SerializeField] Slider slideEXP;

    [SerializeField] RectTransform node_content;

    [SerializeField] Canvas menuCanvas;
    [SerializeField] Canvas o_detailCanvas;
    [SerializeField] Canvas upgradeCanvas;
    [SerializeField] Canvas upgradeListCanvas;

    [SerializeField] List<RectTransform> node_list;
    [SerializeField] Image otogami_img;
    [SerializeField] GameObject confirm_view;
    string otogami_id;

    [SerializeField] string confirm_normal;
    [SerializeField] string confirm_rea;

    /// <summary>
    /// リソースが未選択のオトガミのイメージが入ったスプライト
    /// </summary>
   [SerializeField] Sprite temp;

    string url_upgrade = "https://game-server.example/myotogami/synthesis/index";

    [SerializeField] SelectPost m_selectPost;
    [SerializeField] User_DATA _User_DATA;
    [SerializeField] DetailManager _DetailManager;
    
    public void init(API_Detail_info info, string o_id)
    {
        // Both holders point at the same status object at first, so the estimate column shows the
        // current values until an estimate arrives.
        otogami_info_cur = new API_Upgrade_Estimation();
        otogami_info_est = new API_Upgrade_Estimation();

        otogami_info_cur.otogami_status = info;
        otogami_info_est.otogami_status = info;
        otogami_id = o_id;

        // Confirm stays disabled until set_est_result receives at least one resource.
        button_confirm.interactable = false;

        text_name.text = info.monster_name;

       Debug.Log(info.monster_number);
        AssetBundleCachingLoad.CallLoadSprite(otogami_img, m_path_data.Tex_Otogami_Icon + info.monster_number,
                                              string.Empty  + info.monster_number ,0,this);
         r_otogami_list= new List<string>();

        // The estimate view runs second and overwrites nextLv, curEXP, maxEXP and the slider,
        // which the current view also writes.
        view_UpgradeDetail_cur();
        view_UpgradeDetail_est();

        view_ResourceList();

        // Clears the list controller's selection and gives it the target id, so the target is left
        // out of the material list.
        _upgradeListController.init(otogami_id);

        upgradeCanvas.enabled = true;

    }

    void view_UpgradeDetail_cur()
    {
        API_Detail_info info = otogami_info_cur.otogami_status;

        // Total experience for the level is what has been gained plus what remains, e.g. 30 + 70 =
        // 100; every numeric field is a string, and double.Parse throws on text that is not a
        // number.
        double need_exp = double.Parse(info.curExp) + double.Parse(info.nextExp);

            curLV.text = info.curLv;
            maxEXP.text = need_exp.ToString();
            nextLv.text = info.curLv + "/" + info.maxLv;
            curATK.text = info.attack;
            curDEF.text = info.defense;
            curHP.text = info.hp;  
            curEXP.text = info.curExp;

            slideEXP.value = (float)((double.Parse(info.curExp) / double.Parse(info.nextExp)) * 100);
    }

    void view_UpgradeDetail_est()
    {
        API_Detail_info info_est = otogami_info_est.otogami_status;
        nextLv.text = info_est.curLv + "/" + otogami_info_cur.otogami_status.maxLv;
        nextATK.text = info_est.attack;
        nextDEF.text = info_est.defense;
        nextHP.text = info_est.hp;  
        curEXP.text = info_est.curExp;

        double need_exp = double.Parse(info_est.curExp) +double.Parse(info_est.nextExp);
        maxEXP.text = need_exp.ToString();

        text_money.text =otogami_info_est.money;
        getExp.text = otogami_info_est.exp;

        // The slider is a percent of the level's total: curExp 30 and nextExp 70 give 30 / 100 *
        // 100 = 30.
        slideEXP.value = (float)((double.Parse(info_est.curExp) / (need_exp)) * 100);
    }

    public void set_est_result(API_Upgrade_Estimation info,List<string> r_list)
    {
        otogami_info_est = info;
        // r_list is the list controller's own checked list, so both controllers hold the same List
        // object.
        r_otogami_list = r_list;
        view_ResourceList();

        view_UpgradeDetail_est();

        // An empty selection disables confirm even when an estimate has arrived.
        if(r_list.Count != 0)
        {
            button_confirm.interactable = true;
        }
        else
        {
            button_confirm.interactable = false;
        }
    }

    void view_ResourceList()
    {
        // At max level the resource button component is turned off, so no more material can be
        // picked; the levels are compared as strings.
        if(otogami_info_cur.otogami_status.curLv == otogami_info_cur.otogami_status.maxLv)
        {
            button_resource.enabled = false;
        }
        else
        {
            button_resource.enabled = true;
        }
        

        // Slots fill from the front: with three slots and one resource, slot 0 shows that
        // creature's icon and slots 1 and 2 show temp. Resources beyond the slot count are not
        // shown.
        for(int i=0;i<node_list.Count;i++)
        {
            Image img = node_list[i].FindChild("Otogami_Image").GetComponentInChildren<Image>();
            if (i < r_otogami_list.Count)
            {
                // Each chosen id must exist in resource.my_otogami_list or the lookup throws.
                string number = resource.my_otogami_list[r_otogami_list[i]].monster_number;
                img.sprite = Resources.Load<Sprite>(m_path_data.Tex_Otogami_Icon + number);
                AssetBundleCachingLoad.CallLoadSprite(img, m_path_data.Tex_Otogami_Icon + number,
                                              string.Empty + number, 0, this);
            }
            else
            {
                img.sprite = temp;
            }
        }

    }

    public void to_UpgradeList()
    {
        m_o_controller.nowLoading.SetActive(true);
        _upgradeListController.view(r_otogami_list);
        upgradeCanvas.enabled = false;
        upgradeListCanvas.enabled = true;
        m_o_controller.nowLoading.SetActive(false);
    }

    public void ret_to_o_detail()
    {
        m_o_controller.setSortParent();
        upgradeCanvas.enabled = false;
        menuCanvas.enabled = true;
        o_detailCanvas.enabled = true;
    }


    public void upgrade_confirm_view()
    {
        // Rank "0" keeps the normal message; the first creature with any other rank switches the
        // text to confirm_rea and ends the scan.
        text_confirm.text = confirm_normal;
        foreach(string id in r_otogami_list)
        {
            string rank =  resource.my_otogami_list[id].rank;
            if(rank != "0")
            {
                text_confirm.text = confirm_rea;
                break;
            }
        }

        confirm_view.SetActive(true);
    }

    public void Upgrade()
    {
        prePostUpgrade();
    }


    IEnumerator RequestUpgrade()
    {

        m_o_controller.nowLoading.SetActive(true);
        // Money and experience are sent as the last estimate gave them, and the resource ids are
        // joined by commas, e.g. "a1,b2".
        var form = new WWWForm();
        form.AddField("target_id", otogami_id);
        form.AddField("resource_id", string.Join(",", r_otogami_list.ToArray()));
        form.AddField("money", otogami_info_est.money);
        form.AddField("experience", otogami_info_est.exp);
        byte[] rawData = form.data;

        // Once the Post enumerator has run to its end, its last yielded value is read as the
        // response text.
        var post_coroutine = m_o_controller.m_postrequests.Post(rawData, url_upgrade);
        yield return StartCoroutine(post_coroutine);
        API_Upgrade_Estimation result;
        try
        {
           result = JsonMapper.ToObject<API_Upgrade_Estimation>((string)post_coroutine.Current);
        }
        catch
        {
            // If the reply cannot be parsed, the screen keeps its selection and only the loading
            // overlay is hidden.
            m_o_controller.nowLoading.SetActive(false);
            yield break;
        }

        // The consumed creatures are removed before init runs again, so the rebuilt view and later
        // material lists no longer offer them.
        yield return StartCoroutine(m_o_controller.RemoveOtogami(r_otogami_list));
        r_otogami_list = new List<string>();
        // Reinitializing from the returned status makes it both the current and the estimated
        // column and clears the selection.
        init(result.otogami_status,otogami_id);
        confirm_view.SetActive(false);
        m_o_controller.nowLoading.SetActive(false);

        Debug.Log((string)post_coroutine.Current);
        // The detail view keeps its own copy of the status; only these fields are copied, so maxLv
        // and the rest keep their earlier values.
        _DetailManager._API_Detail.otogami_info.attack = result.otogami_status.attack;
        _DetailManager._API_Detail.otogami_info.defense = result.otogami_status.defense;
        _DetailManager._API_Detail.otogami_info.hp= result.otogami_status.hp;
        _DetailManager._API_Detail.otogami_info.curExp = result.otogami_status.curExp;
        _DetailManager._API_Detail.otogami_info.nextExp = result.otogami_status.nextExp;
        _DetailManager._API_Detail.otogami_info.skill_point= result.otogami_status.skill_point;
        _DetailManager._API_Detail.otogami_info.curLv = result.otogami_status.curLv;

        _DetailManager.t_Level.text = _DetailManager._API_Detail.otogami_info.curLv + " / " + _DetailManager._API_Detail.otogami_info.maxLv ;
        _DetailManager.t_HP.text = _DetailManager._API_Detail.otogami_info.hp ;
        _DetailManager.t_ATK.text = _DetailManager._API_Detail.otogami_info.attack ;
        _DetailManager.t_DEF.text = _DetailManager._API_Detail.otogami_info.defense ;
        _DetailManager.t_SP.text = _DetailManager._API_Detail.otogami_info.skill_point ;
        // The same gauge as the detail view: current over current plus remaining experience, in percent.
        _DetailManager.gauge_exp.value = (float)(double.Parse(_DetailManager._API_Detail.otogami_info.curExp) / (double.Parse(_DetailManager._API_Detail.otogami_info.curExp) + double.Parse(_DetailManager._API_Detail.otogami_info.nextExp)) * 100);

    }

    public void Cancel_Upgrade()
    {
        confirm_view.SetActive(false);
    }

    public void prePostUpgrade()
    {
        // last_post is set before the request coroutine starts.
        m_selectPost.last_post = 12;
        StartCoroutine(RequestUpgrade());
    }

}
