/*
 * Runs the team-building screen: loads the user's saved team, shows each slot's frame, thumbnail
 * and level, and lets the player replace or clear a slot. Onclick picks a slot and opens the list
 * view, NodeID buttons call set_organization, and a new pick posts its ID so set_parametor can
 * store the returned details. org_id and now_monster_id carry the chosen slot and monster between
 * these steps. Changes stay in memory until save writes them to the same user file Start reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class Select_organization : MonoBehaviour {

 public PATH_DATA _PATH_DATA;
 public User_DATA _User_DATA;


	Sprite[] Icon_Frame;
 public GameObject OrganizationView;
 public GameObject OrganizationListView;
 public Image[] Avater;
 public Image[] Frame;
 public Text[] Level;
 public SelectPost _SelectPost;

 public GameObject nowLoading;
 public Postrequests post;
 public get_otogami_list_post _get_otogami_list_post;

 public Organization data;
 public int org_id;
 public string now_monster_id;

 void Start()
 {
  // The team is read from a file named after the user ID, the same name save writes to.
  string file_data = Save_Json.FileLoad("Otogami_organization_" + _User_DATA.user_id);
  data = JsonMapper.ToObject<Organization>(file_data);
  set_data();
 }

 void set_data()
 {
	 Icon_Frame = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
  int slot = 0;
  // Slots fill in list order, so otogami_list may not hold more entries than the Frame, Avater and
  // Level arrays; a null entry shows an empty slot.
  foreach (string id in data.otogami_list)
  {
   if (id != null)
   {
				// The frame sprite is picked by name from the rank, so rank 2 picks
				// sprite_frame_2; Array.Find gives null when none matches.
				Frame[slot].sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_" + data.organization[id].otogami_info.rank));
    AssetBundleCachingLoad.CallLoadSprite(Avater[slot],
     _PATH_DATA.Tex_Otogami_Thum + data.organization[id].otogami_info.monster_number,
     data.organization[id].otogami_info.monster_number, 0
     , this);
    Level[slot].text = data.organization[id].otogami_info.curLv;
   }
   else
   {
				Frame[slot].sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_3"));
    Avater[slot].sprite = Resources.Load<Sprite>("Texture/image/AllSceane/null");
    Level[slot].text = "-";
   }
   slot++;
  }
 }

 public void Onclick(int id)
 {
  org_id = id;
  OrganizationView.SetActive(false);
  OrganizationListView.SetActive(true);
  // Passes the slot's current monster so the list marks it as checked; it is null for an empty
  // slot.
  _get_otogami_list_post.set_parametor(data.otogami_list[org_id]);
 }

 public void set_organization(string monster_id)
 {
  now_monster_id = monster_id;
  // Picking the monster already in this slot clears the slot and returns to the team view without
  // a server call.
  if (data.otogami_list[org_id] == monster_id)
  {
   data.otogami_list[org_id] = null;
   data.organization.Remove(monster_id);
            Debug.Log(JsonMapper.ToJson(data));
   set_data();
   OrganizationView.SetActive(true);
   OrganizationListView.SetActive(false);
  }
  else
  {
   post_make();
  }
 }

 public void post_make()
 {
  _SelectPost.last_post = 36;
  WWWForm form = new WWWForm();//new form
  string url = "https://api.game.example/myotogami/detail/index";

  form.AddField("monster_id", now_monster_id);

  byte[] rawData = form.data;
  StartCoroutine(StartPost(rawData, url));
 }

 IEnumerator StartPost(byte[] rawData, string url)
 {
  nowLoading.SetActive(true);
  IEnumerator Post_Corutine = post.Post(rawData, url);
  yield return StartCoroutine(Post_Corutine);

  API_Detail jsondata;
  try
  {
   // Post_Corutine.Current holds the last value the post coroutine yielded, read here as the
   // response text.
   jsondata = JsonMapper.ToObject<API_Detail>((string)Post_Corutine.Current);
  } catch
  {
   nowLoading.SetActive(false);
   yield break;
  }
  // The slot is assigned only after a successful parse. If parsing fails, the slot keeps its old
  // monster and the list stays open.
  set_parametor(jsondata);
  nowLoading.SetActive(false);

 }

 void set_parametor(API_Detail jsondata)
 {
  OrganizationView.SetActive(true);
  OrganizationListView.SetActive(false);
  // If the same monster was in another slot, it is not removed from there. The list view hides
  // such monsters so they cannot be picked. The slot's old occupant leaves organization.
  if (data.otogami_list[org_id] != null)
  {
   data.organization.Remove(data.otogami_list[org_id]);
  }
  data.otogami_list[org_id] = now_monster_id;
  data.organization[now_monster_id] = jsondata;
  set_data();
 }

 public void save()
 {
        Debug.Log(JsonMapper.ToJson(data));
        Save_Json.FileWrite("Otogami_organization_" + _User_DATA.user_id, JsonMapper.ToJson(data));
 }

}
