/*
 * Builds the present list UI from parallel dictionaries that Present_PostReqest fills, all keyed
 * by present_id. Each row shows the name, amount and unit, deadline, subject and icon. Its Get
 * button credits User_DATA and asks the server to mark the present received. That request clears
 * the rows and rebuilds them from the reply.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PresentNode : MonoBehaviour
{
    public User_DATA _User_DATA;
    public UserSetting _UserSetting;
    public Present_PostReqest _Present_PostReqest;
    //オブジェクト1つ1つ
    public GameObject present_prefab;
    public GameObject message_prefab;

    //複数オブジェクトを入れるContent
    public GameObject Content;

    //メッセージ用
    public List<string> Present_ID = new List<string>();
    public string message;
    public GameObject batch;
    public Sprite[] Items;


    //PostRequestから受け取った辞書
    public Dictionary<string, string> item_id = new Dictionary<string, string>();
    public Dictionary<string, string> item_name = new Dictionary<string, string>();
    public Dictionary<string, string> item_type = new Dictionary<string, string>();
    public Dictionary<string, string> stock = new Dictionary<string, string>();
    public Dictionary<string, string> expire = new Dictionary<string, string>();
    public Dictionary<string, string> subjects = new Dictionary<string, string>();
    GameObject obj;
    RectTransform rectTransform;

    public void make_nodes()
    {
        // Destroy takes effect at the end of the frame, so the new rows are added alongside the
        // old ones until then.
        reset_content();
        if(Present_ID.Count == 0)
        {
            // An empty list shows the server message in place of rows and hides batch.
            GameObject messages = (GameObject)Instantiate(message_prefab, transform.position, Quaternion.identity);
            Text text = messages.GetComponent<Text>();
            text.text = message;
            messages.transform.SetParent(Content.transform, false);
            batch.SetActive(false);
            return;
        }
        //プレゼントを受け取ってなければなにも入れない
        foreach(string id in Present_ID)
        {
            GameObject present = (GameObject)Instantiate(present_prefab, transform.position, Quaternion.identity);
            // The prefab needs children named Item_name, rimit, Get, subject and Item_icon.
            Text Item_name = present.transform.FindChild("Item_name").GetComponent<Text>();
            Text rimit = present.transform.FindChild("rimit").GetComponent<Text>();
            
            Button GetButton = present.transform.FindChild("Get").GetComponent<Button>();
            GetPresent _GetPresent = present.transform.FindChild("Get").GetComponent<GetPresent>();
            Text subject = present.transform.FindChild("subject").GetComponent<Text>();
            Image icon = present.transform.FindChild("Item_icon").GetComponent<Image>();
            
            Item_name.text = item_name[id] + " ";
            // Types 0 and 3 show 個, 1 shows コイン and 2 shows EXP. Any other type adds no unit.
            switch (item_type[id])
            {
                case "0":
                    Item_name.text += stock[id] + "個";
                    break;
                case "1":
                    Item_name.text += stock[id] + "コイン";
                    break;
                case "2":
                    Item_name.text += stock[id] + "EXP";
                    break;
                case "3":
                    Item_name.text += stock[id] + "個";
                    break;
            }
            rimit.text = "期限：" + expire[id];
            subject.text = subjects[id];
            // Items needs an index for each type number used.
            icon.sprite = Items[int.Parse(item_type[id])];

            _GetPresent.ID = id;

            // _GetPresent is a fresh local each pass, so each button reports its own row's ID.
            GetButton.onClick.AddListener(() => { OnClick(_GetPresent.ID); });
            present.transform.SetParent(Content.transform, false);
        }


        batch.SetActive(true);
    }

    void OnClick(string id)
    {
        // Type 2 (EXP) adds nothing here. It still triggers change() and the receive request.
        switch (item_type[id])
        {
            case "0":   //ストーンの処理
                _User_DATA.stone += int.Parse(stock[id]);

                break;
            case "1":   //コインの処理
                _User_DATA.money += int.Parse(stock[id]);
                break;
            case "3":  //StorePieceの処理
                _User_DATA.piece += int.Parse(stock[id]);
                break;
        }
        _UserSetting.change();
        _Present_PostReqest.get_Item(id);
    }

    public void reset_content()
    {
        foreach (Transform child in Content.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
