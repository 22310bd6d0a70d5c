/*
 * Holds the shared dictionary of creatures keyed by id and the frame sprites indexed by rank.
 * SetMyOtogamiList merges a reply and then loads the frames before building the nodes, because
 * NodeController reads the frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
	[SerializeField] NodeController m_nodeController;
	[SerializeField] Postrequests m_postRequests;
	[SerializeField] PATH_DATA m_path_data;
	
	public Sprite[] cache_frame_rearity;
	
	public Dictionary<string,API_MyList_info> my_otogami_list = new Dictionary<string, API_MyList_info>();

	public IEnumerator SetMyOtogamiList(API_MyList list)
	{
		// An id already listed takes the reloaded entry; ids missing from the reply stay listed.
		foreach(API_MyList_info info in list.mylist)
		{
			my_otogami_list.AddOrReplace(info.monster_id, info);
		}
		yield return StartCoroutine(CacheTexture());
	}

	public IEnumerator CacheTexture()
	{
		// Loads every sprite under the frame path, and their order sets the rank index.
		cache_frame_rearity = Resources.LoadAll<Sprite>(m_path_data.Tex_Frame_Rearity);
		yield return StartCoroutine(m_nodeController.view_otogamiList());
		yield return 0;
	}
}
