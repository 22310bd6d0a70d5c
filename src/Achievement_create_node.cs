/*
 * Builds the achievement list from the JSON held by Achievement_load_json. Each call clears the
 * parent, creates one node per achievement under every category key, and picks a medal sprite from
 * how many thresholds the value has passed. Per-tier counts collect in total_medal and are written
 * to the summary texts at the end. Achievement_load_json calls OnClick once it has written the
 * server's registered count, so the list shows that count.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Achievement_create_node : MonoBehaviour {

	public GameObject node_achievment;
	public Achievement_load_json _Achievement_load_json;
	public GameObject parent;
	/// <summary>
	/// Node counts per medal tier, indexed like record_icon from 0 to 4.
	/// </summary>
	private int[] total_medal =  new int[5];

	public Sprite[] record_icon;
	public Text[] total_medal_text;

	//実績ボタンを押したときの処理
	public void OnClick(){
		reset_content ();
		// Without this clear, counts from earlier calls would add up.
		System.Array.Clear (total_medal, 0, total_medal.Length);
		foreach (string key in _Achievement_load_json.jsondata.Keys) {

			//各実績
			for(int i=0;i <_Achievement_load_json.jsondata[key].Count;i++){
				GameObject clone_obj = (GameObject)Instantiate (node_achievment, transform.position,Quaternion.identity);
				Text cata_text = clone_obj.transform.FindChild("title").GetComponent<Text>();
				Text value_text = clone_obj.transform.FindChild("value_par_max").GetComponent<Text>();
				Image image = clone_obj.transform.FindChild ("Image").GetComponent<Image> ();
				cata_text.text= (string)_Achievement_load_json.jsondata[key][i]["title"];
				// Worked example: max [5,10,20,40,60,80,100,120] gives 8. A value of 15 first
				// falls below max[2], and 2 <= 8/4, so the node gets icon 1.
				int threshold_count = _Achievement_load_json.jsondata[key][i]["max"].Count;
				for(int j =0;j <_Achievement_load_json.jsondata[key][i]["max"].Count;j++){
					if((int)_Achievement_load_json.jsondata[key][i]["value"] < (int)_Achievement_load_json.jsondata[key][i]["max"][j]){
						// These three keys show progress toward the next threshold, such as "15 /
						// 20". Other keys show only the value.
						if(key == "Clear_stage"|| key =="Otogami_kind" || key =="Open_Story"){
							value_text.text= _Achievement_load_json.jsondata[key][i]["value"]+" / "+_Achievement_load_json.jsondata[key][i]["max"][j];
						}else{
							value_text.text= string.Empty+_Achievement_load_json.jsondata[key][i]["value"];
						}

						if(j == 0){
							image.sprite = record_icon[0];
							total_medal[0]++;
						}
						else if(j <= threshold_count/4f){
							image.sprite = record_icon[1];
							total_medal[1]++;
						}
						else if(j <= threshold_count/2f){
							image.sprite = record_icon[2];
							total_medal[2]++;
						}else{
							image.sprite = record_icon[3];
							total_medal[3]++;
						}
							
						break;
					}else if(j == _Achievement_load_json.jsondata[key][i]["max"].Count-1){
						if(key == "Clear_stage"|| key =="Otogami_kind" || key =="Open_Story"){
							value_text.text= _Achievement_load_json.jsondata[key][i]["value"]+" / "+_Achievement_load_json.jsondata[key][i]["max"][j];
						}else{
							value_text.text= string.Empty+_Achievement_load_json.jsondata[key][i]["value"];
						}

						image.sprite = record_icon[4];
						total_medal[4]++;
						break;
					}
				}
				clone_obj.transform.SetParent (parent.transform,false);
			}
		}
		// Tier 0 is counted but has no summary text.
		for(int k =1;k<5;k++){
			total_medal_text [k].text = string.Empty + total_medal [k];
		}
	}

	//次回更新用に中身を空にしておく
	public void reset_content(){
		// Destroy takes effect at the end of the frame, so the old nodes stay until then.
		foreach(Transform child in parent.transform){
			Destroy (child.gameObject);
		}
	}
}
