/*
 * Shows the album as a grid of icons built from the server reply. It can switch to a detail view
 * for one entry. Start shows the list and requests the album for m_user_data.user_id. Each entry
 * is stored by monster_number and gets a node. Registered entries, and always number "1", load
 * their thumbnail and open the detail view when clicked. Other entries show only their padded
 * number and a disabled button. ViewDetail reads the stored entry and swaps the two views;
 * ViewList swaps them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class AlbumController : MonoBehaviour {
	[SerializeField]
	private RectTransform		prefab;
	[SerializeField]
	private RectTransform		node_parent;
	[SerializeField]
	private GameObject			m_albumListView;
	[SerializeField]
	private GameObject			m_albumDetailView;
	[SerializeField]
	private Image				icon_img;
	[SerializeField]
	private Image				otogami_img;
	[SerializeField]
	private Text				flavor_txt;
	[SerializeField]
	private Text				name_txt;
	[SerializeField]
	private Text				no_txt;
	[SerializeField]
	private GameObject			nowloading;
	[SerializeField]
	private Postrequests		m_postrequests;
	[SerializeField]
	private LoadingAnimation	m_loadingAnimation;
	[SerializeField]
	private PATH_DATA			m_path_data;
	[SerializeField]
	private SelectPost			m_selectPost;
	[SerializeField]
	private Sprite				frame;
	[SerializeField]
	private User_DATA			m_user_data;

	/// <summary>
	/// Keyed by monster_number; ViewDetail reads the name and flavor text from here.
	/// </summary>
	private Dictionary<string, API_Album_info> album_list = new Dictionary<string, API_Album_info>();
	/// <summary>
	/// Filled with one Resources thumbnail per entry, keyed by monster_number.
	/// </summary>
	private Dictionary<string, Sprite> cache_icon = new Dictionary<string, Sprite>();

	private string				album_url = "https://game-server.example/register/otogami_list/index";

	void Start(){
		m_albumListView.SetActive (true);
		m_albumDetailView.SetActive (false);
		prePost ();
	}

	IEnumerator Request_Album(){
		nowloading.SetActive (true);

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", m_user_data.user_id);
		byte[] rawData = form.data;
		IEnumerator post_coroutine = m_postrequests.Post (rawData, album_url);
		yield return StartCoroutine (post_coroutine);
		// On a parse failure, nowloading is cleared and the loading fade runs, with an empty album.
		API_Album album;
		try{
			album = JsonMapper.ToObject<API_Album> ((string)post_coroutine.Current);
		}catch{
			nowloading.SetActive (false);
			m_loadingAnimation.FadeOut ();
			yield break;
		}
		nowloading.SetActive (false);

		foreach (API_Album_info info in album.otogami_list) {
			// Dictionary.Add throws on a repeated monster_number, which ends the coroutine before
			// the fade. The same happens if prePost runs again after a load.
			album_list.Add (info.monster_number, info);
			//アイコン生成
			RectTransform		node		= Instantiate(prefab);

			node.SetParent(node_parent.transform, false);
			node.name = info.monster_number;
			Button				button		= node.gameObject.GetComponent<Button>();
			Text				number_text		= node.transform.FindChild("Number").gameObject.GetComponent<Text>();
			Sprite				icon;
			icon = Resources.Load<Sprite> (m_path_data.Tex_Otogami_Thum+info.monster_number);
			cache_icon.Add (info.monster_number, icon);
			// Unlocked when register is anything other than "0". Entry "1" is always unlocked.
			if (info.register!="0"||info.monster_number=="1") {
				Image otogami_image		= node.transform.FindChild("Otogami_Image").gameObject.GetComponent<Image>();
				AssetBundleCachingLoad.CallLoadSprite(otogami_image,m_path_data.Tex_Otogami_Thum+info.monster_number,info.monster_number,0,this);
				node.transform.FindChild ("Frame_Image").gameObject.GetComponent<Image> ().sprite = frame;
				AddButtonEvent(button,info.monster_number);
				number_text.enabled = false;
			}else{
				button.enabled = false;
				// Pads to three digits, so "7" becomes "007".
				number_text.text = info.monster_number.PadLeft(3,'0');
			}
			// Waits one frame per node, so the grid fills in gradually. The loading fade runs only
			// after the last node.
			yield return new WaitForEndOfFrame ();
		}
		m_loadingAnimation.FadeOut ();
	}

	//ボタンにイベントの登録
	private void AddButtonEvent (Button button,string monster_number) {
		// monster_number is a per-call parameter, so each listener keeps its own number.
		button.onClick.AddListener (() => {
			ViewDetail(monster_number);
		});
	}

	//詳細を表示できるアルバム
	private void ViewDetail(string monster_number) {
		nowloading.SetActive (true);
		AssetBundleCachingLoad.CallLoadSprite(otogami_img,m_path_data.Tex_Otogami_Icon+monster_number,monster_number,0,this);
		AssetBundleCachingLoad.CallLoadSprite(icon_img,m_path_data.Tex_Otogami_Thum+monster_number,monster_number,0,this);
		// Only unlocked nodes get this listener, so the key was added above.
		flavor_txt.text = album_list [monster_number].flavor;
		name_txt.text = album_list [monster_number].monster_name;
		no_txt.text = "No. " + monster_number;

		m_albumListView.SetActive (false);
		m_albumDetailView.SetActive (true);
		nowloading.SetActive (false);
	}

	public void ViewList(){
		nowloading.SetActive (true);
		m_albumDetailView.SetActive (false);
		m_albumListView.SetActive (true);
		nowloading.SetActive (false);
	}

	public void prePost(){
		// A code that SelectPost keeps for the request in flight.
		m_selectPost.last_post = 21;
		StartCoroutine (Request_Album ());  //通信開始
	}
}
