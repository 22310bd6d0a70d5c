/*
 * Holds one node's creature id. ViewDetail opens that creature in the DetailManager found by scene
 * path at Start.
 */
using UnityEngine;

public class NodeInfo : MonoBehaviour
{
    private Sprite sprite_otogami;
	private Sprite sprite_rearity;
	private Sprite sprite_type;
	private DetailManager detailManager;
	private string id;

	// Use this for initialization
	void Start ()
	{
		detailManager = transform.Find("/DetailCanvas/DetailView").gameObject.GetComponent<DetailManager>();
	}
	
	public void ViewDetail ()
	{
		detailManager.View(id);
	}

	//----------------------------------------------------------

	public void SetId(string _id)
	{
		id = _id;
	}
}
