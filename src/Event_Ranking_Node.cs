/*
 * Renders the event ranking list. Event_Ranking_Post.set_parametor fills Rank, the four per-rank
 * dictionaries, user_rank and user_point, then calls make_nodes. make_nodes clears Content and
 * instantiates one prefab row per entry of Rank, in list order. It fills each row's badge, rank
 * text, score, name, partner thumbnail and rarity frame by looking the rank string up in the
 * dictionaries. Start separately fills the player's own name, thumbnail and frame from
 * World_Config.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * Event_Ranking_Node クラス
 * Event ランキングの表示を担当
 * 
 * 
 */

public class Event_Ranking_Node : MonoBehaviour {
    /// <summary>
    /// Shows the event ranking, where each row is keyed by its rank string, plus the player's own
    /// icon, frame, rank and point total.
    /// </summary>
    public World_Config _World_Config;
    /// <summary>
    /// Each row prefab needs children named Frame, Frame/ranking, Score, Name, UserIcon/Avatar and
    /// UserIcon/frame with the Image or Text components make_nodes reads. If one is missing,
    /// FindChild returns null and the GetComponent call on it throws.
    /// </summary>
    public GameObject User_Ranking_prefab;
    /// <summary>
    /// Parent of all rows; reset_content destroys every child of it, so anything else parented here
    /// is destroyed too.
    /// </summary>
    public GameObject Content;

    /// <summary>
    /// Row order: make_nodes walks this list front to back. Every entry must also be a key in
    /// user_name, point, otogami_number and otogami_rarity, or the dictionary lookup throws
    /// KeyNotFoundException.
    /// </summary>
    [SerializeField]
    public List<string> Rank = new List<string>();  //ランキングID
    [SerializeField]
    public Dictionary<string, string> user_name = new Dictionary<string, string>();                          //ランキングIDに対しての名前
    [SerializeField]
    public Dictionary<string, string> point = new Dictionary<string, string>();                              //ランキングIDに対しての スコア
    [SerializeField]
    public Dictionary<string, string> otogami_number = new Dictionary<string, string>();                      //ランキングIDに対しての　Otogami番号
    [SerializeField]
    public Dictionary<string, string> otogami_rarity = new Dictionary<string, string>();                      //ランキングIDに対しての Otogami_レアリティ番号

    /// <summary>
    /// Both values are copied straight into their texts at the end of make_nodes, so they must be
    /// set before that call.
    /// </summary>
    public string user_rank;        //ユーザの ランキング
    public string user_point;       //ユーザのスコア

    /// <summary>
    /// Indexed by rank minus one, so only ranks 1 to 4 get their own badge; every other rank reuses
    /// the last entry.
    /// </summary>
    List<string> Ranking_icon = new List<string>() { "ranking_badge_0", "ranking_badge_1", "ranking_badge_2", "ranking_badge_3" };     //rankingの下部に表示するアイコンの画像名
    /// <summary>
    /// Indexed directly by the parsed rarity value, so valid rarities are 0 to 3.
    /// </summary>
    List<string> splite_frame_name = new List<string>() { "sprite_frame_0", "sprite_frame_1", "sprite_frame_2", "sprite_frame_3" };    //枠の画像名

    public Text UserName;                   //ユーザ名
    public Image User_Icon;                 //ユーザOtogamiアイコン
    public Image User_Icon_Frame;           //ユーザOtogamiアイコン枠
    
    public Text User_rank_text;             //UserのRankの数字
    public Text User_point_text;            //Userのpointの数値

    // Use this for initialization
    void Start () {
        // The frame sprite is picked by exact name match; Array.Find returns null when no sprite
        // matches, leaving the frame image without a sprite.
        Sprite[] Frames = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);
        
        /*　ユーザー情報を入れる */
        UserName.text = _World_Config._User_DATA.user_name;
        // The thumbnail request passes the folder path joined with the player's partner number,
        // plus that number alone as a string, with this component as the caller.
        AssetBundleCachingLoad.CallLoadSprite(User_Icon, _World_Config._PATH_DATA.Tex_Otogami_Thum + _World_Config._User_DATA.User_Icon_Otogami_Number, _World_Config._User_DATA.User_Icon_Otogami_Number + "", 0, this);
        User_Icon_Frame.sprite = System.Array.Find(Frames, (sprite) => sprite.name.Equals(_World_Config._User_DATA.User_Icon_Frame_name));
    }


    // ランキングをリセットして、新しく取得したランキングを入れる
    public void make_nodes()
    {
        // Clearing first keeps rows from an earlier call from staying next to the new ones.
        reset_content();

        Sprite[] Frames = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);
        Sprite[] Icons = Resources.LoadAll<Sprite>("Texture/image/World/songselect/ranking_badge");

        int ranking_num = 1;

        foreach (var rank_key in Rank){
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
            try
            {
                // Example: rank "1" picks ranking_badge_0 and "4" picks ranking_badge_3. Rank "7"
                // indexes past the end and a non-numeric rank fails int.Parse; both exceptions
                // fall to the catch, which uses ranking_badge_3.
                Rank_Badge.sprite = System.Array.Find(Icons, (sprite) => sprite.name.Equals(Ranking_icon[int.Parse(rank_key) - 1]));
            }
            catch
            {
                Rank_Badge.sprite = System.Array.Find(Icons, (sprite) => sprite.name.Equals(Ranking_icon[3]));
            }

            // An empty partner number still shows the rank, but puts "-" for score and name,
            // partner thumbnail "1" and frame sprite_frame_0. A rank missing from otogami_number
            // throws here, outside any try.
            if(otogami_number[rank_key] != string.Empty)
            {
                Rank_Text.text = rank_key + "";
                Score_Text.text = point[rank_key];
                Name_text.text = user_name[rank_key];
                AssetBundleCachingLoad.CallLoadSprite(Otogami_icon, _World_Config._PATH_DATA.Tex_Otogami_Thum + otogami_number[rank_key], otogami_number[rank_key] + "", 0, this);
                // Rarity "2" selects sprite_frame_2; a value outside 0 to 3, or one that is not
                // numeric, throws, since this lookup has no try.
                Otogami_Frame.sprite = System.Array.Find(Frames, (sprite) => sprite.name.Equals(splite_frame_name[int.Parse(otogami_rarity[rank_key])]));
            }
            else
            {
                Rank_Text.text = rank_key + "";
                Score_Text.text = "-";
                Name_text.text = "-";
                AssetBundleCachingLoad.CallLoadSprite(Otogami_icon, _World_Config._PATH_DATA.Tex_Otogami_Thum + "1", "1", 0, this);
                Otogami_Frame.sprite = System.Array.Find(Frames, (sprite) => sprite.name.Equals(splite_frame_name[0]));
            }

            // worldPositionStays false keeps the prefab's local position, scale and rotation under
            // Content instead of converting the spawn position; rows appear in the order they are
            // parented.
            Ranking.transform.SetParent(Content.transform, false);

            ranking_num++;
        }

        // The player's own rank and point total are shown beside the rows.
        User_rank_text.text = user_rank;
        User_point_text.text = user_point;
    }

    /* 表示されているランキング要素を破棄する*/
    public void reset_content(){
        // Destroy takes effect at the end of the frame, so the old rows still count as children
        // while make_nodes adds new ones in the same frame.
        foreach (Transform child in Content.transform){
            Destroy(child.gameObject);
        }
    }
}
