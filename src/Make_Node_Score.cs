/*
 * Rebuilds the score list UI. It clears Content, then creates one prefab per score id in the given
 * order, loads that score's recipe image, and binds the node's button to set_Score_data with the
 * id. Last, it refreshes the box-limit counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Make_Node_Score : MonoBehaviour {
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public PATH_DATA _PATH_DATA;
    public set_Score_data _set_Score_data;
    public Score_boxlimit _Score_boxlimit;
    public GameObject Content;
    public GameObject score_node_prefab;

    public void make_node_score()
    {
        make_node(_Otogami_Score_DATA.sort_otogami_id);
    }

    public void make_node(List<string> list)
    {
        reset_content();
        // Each key must exist in monster_number or the lookup throws; nodes appear in list order.
        foreach (string key in list)
        {
            GameObject node = (GameObject)Instantiate(score_node_prefab, transform.position, Quaternion.identity);
            Image node_image = node.transform.FindChild("Node_Score").GetComponent<Image>();
            Button node_button = node.transform.FindChild("Node_Score").GetComponent<Button>();
            ScoreID _scoreID = node.transform.FindChild("Node_Score").GetComponent<ScoreID>();

            AssetBundleCachingLoad.CallLoadSprite(node_image, _PATH_DATA.Tex_Otogami_recipe + _Otogami_Score_DATA.monster_number[key],
                                                      string.Empty + _Otogami_Score_DATA.monster_number[key], 0, this);
            _scoreID.score_id = key;
            // _scoreID is declared inside the loop, so each listener reads its own node's id.
            node_button.onClick.AddListener(() => { _set_Score_data.set_data(_scoreID.score_id); });
            node.transform.SetParent(Content.transform, false);
        }
        _Score_boxlimit.boxlimit();
    }

    public void reset_content()
    {
        foreach (Transform child in Content.transform)
        {
            // Destroy is deferred to the end of the frame, so the old children still exist while
            // the new nodes are added.
            Destroy(child.gameObject);
        }
    }
}
