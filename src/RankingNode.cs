/*
 * Renders the song-select ranking: Ranking_PostReqest fills Ranking_ID and the per-user
 * dictionaries, then calls make_nodes. make_nodes adds one prefab row under Content per user ID,
 * in list order, numbering rows by position rather than by the server's rank field. It does not
 * clear existing rows; reset_content is the separate step that destroys them. Start fills the
 * player's own name, thumbnail and frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingNode : MonoBehaviour {
    public World_Config _World_Config;
    /// <summary>
    /// Rows need the child paths make_nodes looks up: Frame, Frame/ranking, Score, Name,
    /// UserIcon/Avatar and UserIcon/frame.
    /// </summary>
    public GameObject User_Ranking_prefab;  //ランキング　プレハブ
    public GameObject Content;              //スクロール領域

    /// <summary>
    /// Row order. Each user ID must also be a key in score, user_name, otogami_number and
    /// otogami_rarity, or make_nodes throws.
    /// </summary>
    [SerializeField]
    public List<string> Ranking_ID = new List<string>();                                     //ランキングID
    [SerializeField]
    public Dictionary<string, string> user_name = new Dictionary<string, string>();           //ランキングIDに対しての名前
    [SerializeField]
    public Dictionary<string, string> score = new Dictionary<string, string>();               //ランキングIDに対しての スコア
    [SerializeField]
    public Dictionary<string, string> lank = new Dictionary<string, string>();                //ランキングIDに対しての ランキング数
    [SerializeField]
    public Dictionary<string, string> otogami_number = new Dictionary<string, string>();       //ランキングIDに対しての　Otogami番号
    [SerializeField]
    public Dictionary<string, string> otogami_rarity = new Dictionary<string, string>();       //ランキングIDに対しての Otogami_レアリティ番号

    /// <summary>
    /// Indexed by row position minus one; rows past the fourth reuse the last name.
    /// </summary>
    List<string> Ranking_icon = new List<string>() { "ranking_badge_0", "ranking_badge_1", "ranking_badge_2", "ranking_badge_3" };     //rankingの下部に表示するアイコンの画像名
    List<string> splite_frame_name = new List<string>() { "sprite_frame_0", "sprite_frame_1", "sprite_frame_2", "sprite_frame_3" };    //枠の画像名

    public Text UserName;                   //ユーザ名
    public Image User_Icon;                 //ユーザOtogamiアイコン
    public Image User_Icon_Frame;           //ユーザOtogamiアイコン枠

    void Start () {
        Sprite[] Frames = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);

        /*　ユーザー情報を入れる */
        UserName.text = _World_Config._User_DATA.user_name;
        AssetBundleCachingLoad.CallLoadSprite(User_Icon, _World_Config._PATH_DATA.Tex_Otogami_Thum + _World_Config._User_DATA.User_Icon_Otogami_Number, _World_Config._User_DATA.User_Icon_Otogami_Number + "", 0, this);
        // Array.Find returns null when no frame sprite has the player's frame name.
        User_Icon_Frame.sprite = System.Array.Find(Frames, (sprite) => sprite.name.Equals(_World_Config._User_DATA.User_Icon_Frame_name));
    }

    //新しく取得したランキングを入れる
    public void make_nodes(){
        Sprite[] Frames = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);
        Sprite[] Icons = Resources.LoadAll<Sprite>("Texture/image/World/songselect/ranking_badge");

        // Row counter starting at 1; it drives both the badge choice and the rank text.
        int ranking_num = 1;

        foreach (var User_ID in Ranking_ID){
            GameObject Ranking;
            /* Othersノードを生成 */
            Ranking = (GameObject)Instantiate(User_Ranking_prefab, transform.position, Quaternion.identity);

            /* Otherスクリプトに渡す物を取得 */
            Image Rank_Badge = Ranking.transform.FindChild("Frame").GetComponent<Image>();
            Text Rank_Text = Ranking.transform.FindChild("Frame/ranking").GetComponent<Text>();
            Text Score_Text = Ranking.transform.FindChild("Score").GetComponent<Text>();
            Text Name_text = Ranking.transform.FindChild("Name").GetComponent<Text>();
            Image Otogami_icon = Ranking.transform.FindChild("UserIcon/Avatar").GetComponent<Image>();
            Image Otogami_Frame = Ranking.transform.FindChild("UserIcon/frame").GetComponent<Image>();

            /* その情報を渡す */
            try{
                // Example: the first row gets ranking_badge_0 and the fourth ranking_badge_3. The
                // fifth indexes past the end, and the catch gives it ranking_badge_3 too.
                Rank_Badge.sprite = System.Array.Find(Icons, (sprite) => sprite.name.Equals(Ranking_icon[ranking_num - 1]));
            }catch{
                Rank_Badge.sprite = System.Array.Find(Icons, (sprite) => sprite.name.Equals(Ranking_icon[3]));
            }

            // The shown rank is the 1-based position in Ranking_ID, so it follows list order only.
            Rank_Text.text = ranking_num + "";
            Score_Text.text = score[User_ID];
            Name_text.text = user_name[User_ID];
            AssetBundleCachingLoad.CallLoadSprite(Otogami_icon, _World_Config._PATH_DATA.Tex_Otogami_Thum + otogami_number[User_ID], otogami_number[User_ID] + "", 0, this);
            // Rarity "0" to "3" selects sprite_frame_0 to sprite_frame_3; other values throw,
            // since this lookup has no try.
            Otogami_Frame.sprite = System.Array.Find(Frames, (sprite) => sprite.name.Equals(splite_frame_name[int.Parse(otogami_rarity[User_ID])]));

            // Parented with worldPositionStays false so the row keeps its prefab-local placement
            // under Content.
            Ranking.transform.SetParent(Content.transform, false);

            ranking_num++;
        }
    }

    /* 表示されているランキング要素を破棄する*/
    public void reset_content(){
        // Destroyed children remain until the end of the frame, so rows added in the same frame
        // sit beside them until then.
        foreach (Transform child in Content.transform){
            Destroy(child.gameObject);
        }
    }
}
