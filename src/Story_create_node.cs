/*
 * Builds the list of story acts for a chapter from the bundled story JSON. OnClick clears the
 * parent's children, then creates one node per act under key, filling its label and bookdata and
 * wiring its button to set_book. set_book shows the title and opens the text through
 * Story_text_set. Acts whose rank is above the user's rank are greyed out and their button
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Story_create_node : MonoBehaviour
{
	public User_DATA _User_DATA;
	public GameObject node_act;
	public GameObject parent;
	private JsonData jsondata;
	public LoadingAnimation _LoadingAnimation;
	public Story_text_set _Story_text_set;
	public Text Title;

	void Start ()
	{
		var Story_json = Resources.Load("Database/Story/story") as TextAsset;
		jsondata = JsonMapper.ToObject(Story_json.text);
		
		_LoadingAnimation.FadeOut();
	}
	
	public void OnClick (string key){
		reset_content();
		// key is the chapter number as text; it is parsed into book.chapter, so a non-numeric key
		// throws there.
		for (var i = 0; i < jsondata[key].Count; i++){
			GameObject obj_act = (GameObject)Instantiate (node_act, transform.position, Quaternion.identity);
			Text act_name = obj_act.transform.FindChild("ActName").GetComponent<Text>();
			Button btn = obj_act.transform.FindChild("Button").GetComponent<Button>();
			act_name.text = (string)jsondata[key][i]["name"] + "  " + (string)jsondata[key][i]["title"];
			
			bookdata book = obj_act.GetComponent<bookdata>();
			book.filepath = (string)jsondata[key][i]["filepath"];
			book.page = (int)jsondata[key][i]["page"];
			book.chapter = int.Parse(key);
			book.title = (string)jsondata[key][i]["title"];

			// book is a fresh local for each act, so each listener opens its own act.
			btn.onClick.AddListener(() => set_book(book.filepath, book.page, book.chapter, book.title ));
			
			if( _User_DATA.rank < (int)jsondata[key][i]["rank"] ){
				Image avatar = obj_act.transform.FindChild("Image").GetComponent<Image>();
				Image lock_icon = obj_act.transform.FindChild("Lock").GetComponent<Image>();
				avatar.color = new Color(118/255f, 118/255f, 118/255f);
				lock_icon.enabled = true;
				btn.enabled = false;
			}

			obj_act.transform.SetParent(parent.transform, false);
		}
	}
	
	private void set_book(string filepath, int page, int chapter, string title){
		Title.text = title;
		_Story_text_set.OnSelect(filepath, page, chapter);
	}
	
	public void reset_content(){
		foreach (Transform child in parent.transform) { GameObject.Destroy(child.gameObject); }
	}
}
