/*
 * Builds one list node under this transform for each creature in the shared dictionary. Each node
 * carries the creature's id, thumbnail and rank frame, so a tap can open its details.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NodeController : MonoBehaviour
{
	[SerializeField] private RectTransform prefab;
	[SerializeField] private ResourceManager resource;
	[SerializeField] private PATH_DATA _PATH_DATA;
	[SerializeField] private DetailManager _detailManager;
    [SerializeField]MyOtogamiController m_myotogamiController;

    public IEnumerator view_otogamiList()
	{
		//	ノードの生成
		foreach (API_MyList_info info in resource.my_otogami_list.Values)
		{
			// Two frames pass before each node, which spreads the building over many frames.
			yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
			RectTransform node = Instantiate(prefab);
			node.SetParent(transform, false);
            // The node is named by id so that RemoveOtogami can find it later.
            node.name = info.monster_id;

			//	Componentの参照
			NodeInfo node_info = node.GetComponent<NodeInfo>();
			node_info.SetId(info.monster_id);

			//	オトガミの代表画像の割り当て
			Image otogami_img = node.GetComponent<Image>();
			AssetBundleCachingLoad.CallLoadSprite(otogami_img, _PATH_DATA.Tex_Otogami_Thum + info.monster_number, string.Empty + info.monster_number, 0, this);
			Image rearity_img = node.transform.FindChild("frame").gameObject.GetComponent<Image>();
            // Needs cache_frame_rearity loaded first, and rank is used as the index.
            rearity_img.sprite = resource.cache_frame_rearity[int.Parse(info.rank)];
		}
		yield return 0;
	}
	private void SortNode(string type, string view)
	{
		int sortResult = -1;
	}
}
