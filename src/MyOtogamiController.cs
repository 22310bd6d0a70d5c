/*
 * Loads the player's creature list from the server at start, hands it to ResourceManager to build
 * the list nodes, then connects the sort control to the parent node and the shared dictionary. It
 * also removes released creatures from the shared dictionary, the upgrade list and both node
 * parents. Other components use its Postrequests and loading overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class MyOtogamiController : MonoBehaviour
{
    public Postrequests m_postrequests;
    public GameObject nowLoading;

    [SerializeField]ResourceManager m_resourceManager;
    [SerializeField]NodeController m_nodeController;
    [SerializeField]LoadingAnimation m_loadingAnimation;
    [SerializeField]UpgradeListController m_upgradeListController;
    [SerializeField]RectTransform myotogami_node_Parent;
    [SerializeField]RectTransform upgrade_node_Parent;

    [SerializeField]SelectPost m_selectPost;
    [SerializeField]User_DATA m_user_data;
    string filename;

    [SerializeField]OtogamiSort m_otogamiSort;
    [SerializeField] Dropdown m_dropdown;
    private string url = "https://game-server.example/myotogami/mylist/index";

    // Use this for initialization
    void Start() {
        init();
    }

    private void init()
    {
        prePostMyOtogami();
    }

    public void setSortParent()
    {
        // Hands the sorter the parent node, the dropdown and the shared dictionary it orders.
        m_otogamiSort.setParent(myotogami_node_Parent.gameObject,m_dropdown,m_resourceManager.my_otogami_list);
    }

    IEnumerator RequestMyOtogami()
    {
        nowLoading.SetActive(true);
        WWWForm form = new WWWForm();
        // Request body carries only the user id.
        form.AddField("user_id", m_user_data.user_id);
        byte[] rawData = form.data;
        IEnumerator Post_Coroutine = m_postrequests.Post(rawData, url);
        yield return StartCoroutine(Post_Coroutine);
        // The overlay is cleared before parsing; a parse failure fades the loading screen out with no list.
        nowLoading.SetActive(false);
        API_MyList my_otogami_list;
        try
        {    
            my_otogami_list = JsonMapper.ToObject<API_MyList>((string)Post_Coroutine.Current);
        }catch
        {
            m_loadingAnimation.FadeOut();
            yield break;
        }
        // The list must be merged and the nodes built before the sorter is connected, because the
        // sorter works on those nodes.
        yield return StartCoroutine(m_resourceManager.SetMyOtogamiList(my_otogami_list));
        setSortParent(); 
        m_loadingAnimation.FadeOut();
    }

    public IEnumerator RemoveOtogami(List<string> ids)
    {
        // Maps each upgrade list node to its creature id. If two nodes share an id, Add throws.
        Dictionary<string,RectTransform> node_by_id = new Dictionary<string, RectTransform>();
        foreach(RectTransform node in m_upgradeListController.resource_list)
        {
            string id = node.GetComponent<ResourceInfo>().info.monster_id;
            node_by_id.Add(id,node);
        }
        
        foreach(string id in ids)
        {
            try
            {    
                // An id with no upgrade list node makes the lookup throw, and the catch skips it.
                m_upgradeListController.resource_list.Remove(node_by_id[id]);
            }catch
            {
            }
            m_resourceManager.my_otogami_list.Remove(id);
            // List nodes are named by creature id, as NodeController names them, so the id finds
            // the node to destroy.
            Destroy(myotogami_node_Parent.FindChild(id).gameObject);
            // Waits one frame before looking up the upgrade node, then destroys it only if one
            // exists.
            yield return new WaitForEndOfFrame();
            Transform upgrade_node = upgrade_node_Parent.FindChild(id);
            if(upgrade_node!=null)
            {
                Destroy(upgrade_node.gameObject);
            }

        }

        yield return 0;

    }

    public void prePostMyOtogami()
	{
		// Request code 8 marks the list load.
		m_selectPost.last_post=8;
		StartCoroutine(RequestMyOtogami());
	}

}
