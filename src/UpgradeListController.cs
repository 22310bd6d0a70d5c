/*
 * Shows the player's creatures as a checkable list of material for the upgrade target, and reuses
 * a pool of nodes across openings. A creature is listed only if protect is not "2", it is not the
 * target, it is not in the saved organization, and it is not the creature stored in the User_icon
 * file. Checks are counted against select_limit; at the limit every unchecked toggle is disabled.
 * submit_resource collects the checked ids and posts an estimation, passes the reply to
 * UpgradeController.set_est_result and returns to the upgrade canvas. init must run before view,
 * because the request reads otogami_id.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;





public class UpgradeListController : MonoBehaviour {

    [SerializeField] Canvas upgradeListCanvas;
    [SerializeField] Canvas upgradeCanvas;
    [SerializeField] RectTransform prefab;
    [SerializeField] GameObject content;
    [SerializeField] ResourceManager resource;
    [SerializeField] UpgradeController _upgradeController;

    [SerializeField] Text text_checked_num;
    [SerializeField] Text text_select_limit;
    [SerializeField] MyOtogamiController m_o_controller;
    [SerializeField] User_DATA m_user_data;

    /// <summary>
    /// Node pool, reused from the start on each opening; nodes left over are destroyed.
    /// </summary>
    public List<RectTransform> resource_list = new List<RectTransform>();
    /// <summary>
    /// Ids checked when the list opens or at the last submit; view stores the upgrade screen's
    /// current list here.
    /// </summary>
    List<string> checked_resource_id;
    /// <summary>
    /// Maximum number of material creatures that can be checked at once.
    /// </summary>
    [SerializeField] int select_limit;
    /// <summary>
    /// Count of checked nodes, kept in step with the toggles by setNode and check_count.
    /// </summary>
    int selected_num;
    /// <summary>
    /// False while setNode sets toggles itself, so check_count ignores those changes.
    /// </summary>
    bool count_toggle_changes;

    string otogami_id;

    string url_estimation = "https://game-server.example/myotogami/synthesis/estimation";

    [SerializeField] OtogamiSort m_otogamiSort;
    [SerializeField] SelectPost m_selectPost;
    [SerializeField] UnityEngine.UI.Dropdown m_dropdown;

    [SerializeField] PATH_DATA m_path_data;

    public void init(string o_id)
    {
        otogami_id = o_id;
        checked_resource_id = new List<string>();

        // Shows the limit beside the live count, e.g. "/ 5 個選択中" when select_limit is 5.
        text_select_limit.text = "/ " + select_limit.ToString() +" 個選択中";
    }

    public void view(List<string> resource_ids)
    {
        checked_resource_id = resource_ids;
        StartCoroutine(WaitCreateNode());
    }

    IEnumerator WaitCreateNode()
    {
        yield return StartCoroutine(setNode());

        // Set after setNode, so the count includes the restored checks.
        text_checked_num.text = selected_num.ToString();

    }

    RectTransform setContent(RectTransform node, API_MyList_info info)
    {
        node.GetComponent<ResourceInfo>().info = info;

        Image otogami_img = node.GetComponent<Image>();

        AssetBundleCachingLoad.CallLoadSprite(otogami_img, m_path_data.Tex_Otogami_Thum + info.monster_number,
                                              string.Empty + info.monster_number, 0, this);
        Image image = node.transform.FindChild("frame").gameObject.GetComponent<Image>();
        image.sprite = resource.cache_frame_rearity[int.Parse(info.rank)];

        return node;
    }
    IEnumerator setNode()
    {
        count_toggle_changes = false;

        selected_num = 0;

        // resource_list_index is the next pool slot to fill; the slots below it hold creatures
        // listed in this pass.
        int resource_list_num = resource_list.Count;
        int resource_list_index = 0;

        foreach (API_MyList_info info in resource.my_otogami_list.Values)
        {

            // The organization file is read for each creature; a creature in its otogami_list
            // cannot be used as material.
            string jsontext = Save_Json.FileLoad("Otogami_organization_" + m_user_data.user_id);

            bool selectable = true;

            Organization jsondata = JsonMapper.ToObject<Organization>(jsontext);

            if (jsondata.otogami_list.Contains(info.monster_id))
            {
                selectable = false;
            }

            try
            {
                // Any exception while loading or parsing the icon file is swallowed, and the
                // creature stays selectable.
                string pertoner = Save_Json.FileLoad("User_icon");
                JsonData pertoner_data = JsonMapper.ToObject(pertoner);
                if ((string)pertoner_data["id"] == info.monster_id)
                {
                    selectable = false;
                }
            }
            catch { }

            if (info.protect != "2" && info.monster_id != otogami_id && selectable)
            {
                // A pooled node is reused: it is reactivated if hidden, and its toggle is reset to
                // unchecked before any saved check is applied again.
                if (resource_list_num > resource_list_index)
                {
                    if(!resource_list[resource_list_index].gameObject.activeInHierarchy)
                    {
                        resource_list[resource_list_index].gameObject.SetActive(true);
                    }

                    // A node left non-interactable by an earlier limit is passed to
                    // ResourceInfo.change_view before it is reused.
                    if (!resource_list[resource_list_index].gameObject.GetComponent<Toggle>().interactable)
                    {
                        resource_list[resource_list_index].gameObject.GetComponent<ResourceInfo>().change_view();
                    }
                    resource_list[resource_list_index].gameObject.GetComponent<Toggle>().isOn = false;

                    // The image and frame are reloaded only when the slot held a different
                    // creature; the frame sprite is chosen by rank, e.g. rank "2" uses
                    // cache_frame_rearity[2].
                    if (info.monster_id != resource_list[resource_list_index].GetComponent<ResourceInfo>().info.monster_id)
                    {
                        resource_list[resource_list_index].name = info.monster_id;
                        resource_list[resource_list_index].GetComponent<ResourceInfo>().info = info;

                        Image otogami_img = resource_list[resource_list_index].GetComponent<Image>();
                        AssetBundleCachingLoad.CallLoadSprite(otogami_img, m_path_data.Tex_Otogami_Thum + info.monster_number,
                                                              string.Empty + info.monster_number, 0, this);

                        Image frame_img = resource_list[resource_list_index].transform.FindChild("frame").GetComponent<Image>();

                        frame_img.sprite = resource.cache_frame_rearity[int.Parse(info.rank)];
                    }

                    // Restores an earlier check and counts it, so selected_num matches the
                    // restored toggles.
                    if (checked_resource_id.Contains(info.monster_id))
                    {
                        resource_list[resource_list_index].GetComponent<Toggle>().isOn = true;
                        selected_num += 1;
                    }
                    resource_list_index++;
                }
                else
                {
                    // When the pool is used up, a new node is created and kept in the pool for
                    // later openings.
                    RectTransform node;
                    node = Instantiate(prefab);
                    resource_list.Add(node);
                    node.transform.SetParent(content.transform, false);

                    node.name = info.monster_id;
                    node.GetComponent<ResourceInfo>().info = info;

                    Image otogami_img = node.GetComponent<Image>();
                    AssetBundleCachingLoad.CallLoadSprite(otogami_img, m_path_data.Tex_Otogami_Thum + info.monster_number,
                                                          string.Empty + info.monster_number, 0, this);
                    Image rearity_image = node.transform.FindChild("frame").gameObject.GetComponent<Image>();

                    rearity_image.sprite = resource.cache_frame_rearity[int.Parse(info.rank)];

                    if (checked_resource_id.Contains(info.monster_id))
                    {
                        node.GetComponent<Toggle>().isOn = true;
                        selected_num += 1;
                    }
                    // A new node takes the next place in the pool as well.
                    resource_list_index++;
                }
            }
            else
            {
                try
                {
                    // Hides the slot at the current index, and a later listed creature reuses and
                    // reactivates it; past the end of the pool the indexer throws and the
                    // exception is swallowed. Example: A listed takes slot 0, B excluded hides
                    // slot 1, C listed reactivates slot 1.
                    resource_list[resource_list_index].gameObject.SetActive(false);
                }
                catch { }


            }

        }

        // Pooled nodes past those used now hold earlier creatures: they leave the pool and the
        // content, so no creature is held twice.
        for(int i= resource_list_index;i< resource_list.Count;i++ )
        {
            Destroy(resource_list[i].gameObject);
        }
        resource_list.RemoveRange(resource_list_index, resource_list.Count - resource_list_index);

        // At the limit every unchecked node starts disabled; the test counts the ids passed in,
        // not the restored checks.
        if (checked_resource_id.Count == select_limit)
        {
            change_active_toggle(false);
        }

        // Each listed node holds a different creature, so the id map can use Add; a duplicate id
        // would throw.
        Dictionary<string, API_MyList_info> info_by_id = new Dictionary<string, API_MyList_info>();

        foreach (RectTransform node in resource_list)
        {
            API_MyList_info node_info = node.GetComponent<ResourceInfo>().info;
            info_by_id.Add(node_info.monster_id, node_info);
        }

        // Sorting receives only the listed nodes, after the pool has been trimmed.
        m_otogamiSort.setParent(content,m_dropdown, info_by_id);

        // From here on, user clicks on toggles are counted by check_count.
        count_toggle_changes = true;


        yield return 0;
    }

    /// <summary>
    /// Receives the toggled node. With select_limit 5, checking a fifth node disables the rest;
    /// unchecking one of the five brings the count to 4 and enables them again.
    /// </summary>
    public void check_count(GameObject t_obj)
    {
        if (!count_toggle_changes)
        {
            return;
        }
        Toggle toggle = t_obj.GetComponent<Toggle>();

        if (toggle.isOn)
        {
            selected_num++;
            text_checked_num.text = selected_num.ToString();

            if (selected_num == select_limit)
            {
                change_active_toggle(false);
            }
        }
        else
        {
            selected_num--;

            text_checked_num.text = selected_num.ToString();
            if (selected_num == select_limit  - 1)
            {
                change_active_toggle(true);

            }
        }
    }

    void change_active_toggle(bool interactable)
    {
        foreach (RectTransform t_obj in resource_list)
        {
            Toggle t_toggle = t_obj.GetComponent<Toggle>();

            // Checked nodes stay interactable so they can always be unchecked; unchecked nodes
            // also have their Disabled_Image shown or hidden.
            if (!t_toggle.isOn)
            {
                t_toggle.interactable = interactable;
                t_obj.transform.FindChild("Disabled_Image").GetComponent<Image>().enabled = !interactable;
            }
        }
    }
    
    /// <summary>
    /// Rebuilds the selection from the toggle states of the listed nodes (the pool holds no others).
    /// </summary>
    public  void submit_resource()
    {
        checked_resource_id = new List<string>();
        foreach (RectTransform t_obj in resource_list)
        {
            if (t_obj.GetComponent<Toggle>().isOn)
            {
                ResourceInfo info = t_obj.GetComponent<ResourceInfo>();
                checked_resource_id.Add(info.info.monster_id);
            }
        }

        prePostEstimation();
    }

    public  IEnumerator RequestEstimation()
    {
        m_o_controller.nowLoading.SetActive(true);
        var form = new WWWForm();
        form.AddField("target_id", otogami_id);
        // The ids are sent comma-joined; an empty selection sends an empty string.
        form.AddField("resource_id", string.Join(",", checked_resource_id.ToArray()));
        Debug.Log(string.Join(",", checked_resource_id.ToArray()));

        byte[] rawData = form.data;
        var post_coroutine = m_o_controller.m_postrequests.Post(rawData, url_estimation);
        yield return StartCoroutine(post_coroutine);
        API_Upgrade_Estimation result;

        try
        {
            result = JsonMapper.ToObject<API_Upgrade_Estimation>((string)post_coroutine.Current);
        }
        catch
        {
            // If the reply cannot be parsed, the list stays open with its checks and only the
            // loading overlay is hidden.
            m_o_controller.nowLoading.SetActive(false);
            yield break;
        }

        // Passes checked_resource_id itself, so the upgrade screen and this controller share one
        // list until the next submit or init replaces it.
        _upgradeController.set_est_result(result, checked_resource_id);

        upgradeListCanvas.enabled = false;
        upgradeCanvas.enabled = true;
        m_o_controller.nowLoading.SetActive(false);
        yield return 0;
    }

    public void ret_to_upgradeDetail()
    {
        // Returns without submitting, so checks made since the last submit are not sent; the next
        // view restores them from checked_resource_id.
        upgradeListCanvas.enabled = false;
        upgradeCanvas.enabled = true;

    }

    public void prePostEstimation(  )
    {
        m_selectPost.last_post = 13;
        StartCoroutine(RequestEstimation());
    }

}
