/*
 * Fetches the user's monster list once on start and, each time a team slot is opened, rebuilds a
 * grid of selectable monster buttons from it. StartPost stores the parsed response in jsondata,
 * which set_parametor reads later, so the request must finish before a slot is opened. Each node
 * gets its thumbnail, rank frame and monster ID, and its NodeID passes that ID back to
 * Select_organization.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class get_otogami_list_post : MonoBehaviour {

 public SelectPost _SelectPost;
 public User_DATA _User_DATA;
 public LoadingAnimation _LoadingAnimation;

 public GameObject nowLoading;
 public Postrequests post;
 public GameObject node_prefab;
	public PATH_DATA _PATH_DATA;

 public GameObject Content;

 public Select_organization _Select_organization;

	Sprite[] Icon_Frame;

 JsonData jsondata;

 void Start()
 {
  post_make();
 }

 public void post_make()
 {
  _SelectPost.last_post = 37;

  WWWForm form = new WWWForm();
  string url = "https://api.game.example/myotogami/mylist/index";

  form.AddField("user_id", _User_DATA.user_id);

  byte[] rawData = form.data;
  StartCoroutine(StartPost(rawData, url));
 }

 IEnumerator StartPost(byte[] rawData, string url)
 {
  nowLoading.SetActive(true);
  IEnumerator Post_Corutine = post.Post(rawData, url);
  yield return StartCoroutine(Post_Corutine);

  try
  {
   jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
  }
  catch
  {

   // On a parse failure the loading indicator stays on, the fade does not run and jsondata keeps
   // its previous value.
   yield break;
  }

  nowLoading.SetActive(false);
  _LoadingAnimation.FadeOut();
 }

 public void set_parametor(string monster_id)
 {
  foreach (Transform child in Content.transform)
  {
   // Destroy takes effect at the end of the frame, so old nodes still exist while the new ones are
   // added.
   GameObject.Destroy(child.gameObject);
  }

	Icon_Frame = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);

  for (int i = 0; i < jsondata["mylist"].Count; i++)
  {
   // Monsters placed in a different slot are skipped; the one in the slot being edited stays, so
   // picking it again clears the slot.
   if (_Select_organization.data.otogami_list.Contains((string)jsondata["mylist"][i]["monster_id"])
    && _Select_organization.data.otogami_list.IndexOf((string)jsondata["mylist"][i]["monster_id"]) != _Select_organization.org_id)
   {
    continue;
   }
   GameObject node = (GameObject)Instantiate(node_prefab, transform.position, Quaternion.identity);
   Image avater = node.transform.FindChild("Avater").GetComponent<Image>();
   Image checked_image = node.transform.FindChild("Checked_Image").GetComponent<Image>();
   Image otogami_image = node.GetComponent<Image>();
   NodeID node_id = node.GetComponent<NodeID>();

   AssetBundleCachingLoad.CallLoadSprite(otogami_image,
	  _PATH_DATA.Tex_Otogami_Thum + (string)jsondata["mylist"][i]["monster_number"],
    (string)jsondata["mylist"][i]["monster_number"], 0,
    this);
   if (monster_id != (string)jsondata["mylist"][i]["monster_id"])
   {
    checked_image.enabled = false;
   }
   else
   {
    checked_image.enabled = true;
   }
   node_id.Node_id = (string)jsondata["mylist"][i]["monster_id"];

			avater.sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_" + (string)jsondata["mylist"][i]["rank"]));
   node.transform.SetParent(Content.transform, false);
  }
 }
}
