/*
 * Remembers which server request ran last so a shared retry can resend it. Requests set last_post
 * to their own code before posting, and retry dispatches on that code to the matching component's
 * post method. Codes 18 and 23 have no case, and an unmatched code, including the default 0, does
 * nothing.
 */
using UnityEngine;

public class SelectPost : MonoBehaviour {

	/// <summary>
	/// Each field is the component that retry calls for its code, so a field must be assigned for
	/// its code to be retried.
	/// </summary>
	public World_PostReqest _World_PostReqest;
	public Buy_stage_stamina_PostReqest Buy_stage_stamina_PostReqest;
	public Ranking_PostReqest _Ranking_PostReqest;
	public Download_PostReqest _Download_PostReqest;
	public Present_PostReqest _Present_PostReqest;
	public TitleController _TitleController;
	public MyOtogamiController _MyOtogamiController;
	public DetailManager _DetailManager;
	public UpgradeController _UpgradeController;
    public UpgradeListController _UpgradeListController;
    public StoreController _StoreController;
	public Result_PostReqest _Result_PostReqest;
	public Otogami_Score_Post _Otogami_Score_Post;
	public Otogami_Awake_Post _Otogami_Awake_Post;
	public Otogami_score_sale_Post _Otogami_score_sale_Post;
	public get_Otogami_Post _get_Otogami_Post;
	public AlbumController _AlbumController;
	public Otogami_sore_lock_Post _Otogami_sore_lock_Post;
	public serial_code_Post _serial_code_Post;
	public Achievement_load_json _Achievement_load_json;
	public SelectOtogami _SelectOtogami;
	public Update_orgOtogami _Update_orgOtogami;
	public profile_link_Post _profile_link_Post;
	public Event_Ranking_Post _Event_Ranking_Post;
	public Battle_Result_PostReqest _Battle_Result_PostReqest;
	public sp_table_post _sp_table_post;
	public Skill_upgrade_post _Skill_upgrade_post;
	public Select_organization _Select_organization;
	public get_otogami_list_post _get_otogami_list_post;
	/// <summary>
	/// last_post @num
	/// 1:World_PostRequest
	/// 2:Buy_stage_stamina
	/// 3:Stamina_recovery
	/// 4:Ranking
	/// 5:Present
	/// 6:title_Login
	/// 7:title_change_name
	/// 8:MyOtogamiController
	/// 9:MenuDetail
	/// 10:DertailProtect
	/// 11:DetailRelease
	/// 12:Upgrade_post
	/// 13:EstimationPost
	/// 14:StorePost
	/// 15:ResultPost
	/// 16:otogami_toScore_post
	/// 17:otogami_awake_post
	/// 19:otogami_score_sale_post
	/// 20:get_otogami_post
	/// 21:Album_post
	/// 22:otogami_Lock_post
	/// 24:select_otogami_post
	/// </summary>
	public int last_post;

	/// <summary>
	/// A retry reuses whatever state the target component holds at that moment, not the state of
	/// the original request.
	/// </summary>
	public void retry(){
		switch(last_post){
		case 1:
			_World_PostReqest.post_make();
			break;
		// Codes 2 and 3 share one component, which handles both buying and stamina recovery.
		case 2:
			Buy_stage_stamina_PostReqest.Buy_post_make();
			break;
		case 3:
			Buy_stage_stamina_PostReqest.stamina_post_make();
			break;
		case 4:
			_Ranking_PostReqest.post_make();
			break;
		case 5:
			_Present_PostReqest.post_make();
			break;
		case 6:
			_TitleController.prePostLogin();
			break;
		case 7:
			_TitleController.prePostChangeName();
			break;
		case 8:
			_MyOtogamiController.prePostMyOtogami();
			break;
		case 9:
			_DetailManager.prePostOtogamiDetail();
			break;
		// Codes 9 to 11 call DetailManager's pre-post methods, while code 30 calls its post_make.
		case 10:
			_DetailManager.prePostProtect();
			break;
		case 11:
			_DetailManager.prePostRelease();
			break;
		case 12:
			_UpgradeController.prePostUpgrade();
			break;
		case 13:
			_UpgradeListController.prePostEstimation();
			break;
		case 14:
			_StoreController.prePostPurchase();
			break;
		case 15:
			_Result_PostReqest.post_make();
			break;
		case 16:
			_Otogami_Score_Post.post_make();
			break;
		case 17:
			_Otogami_Awake_Post.post_make();
			break;
		case 19:
			_Otogami_score_sale_Post.post_make();
			break;
		case 20:
			_get_Otogami_Post.post_make();
			break;
		case 21:
			_AlbumController.prePost();
			break;
		case 22:
			_Otogami_sore_lock_Post.post_make();
			break;
		// Codes 24, 25 and 31 all target SelectOtogami, each through a different pre-post method.
		case 24:
			_SelectOtogami.prepostGetOtogami();
			break;
		case 25:
			_SelectOtogami.prepostGetDetail();
			break;
		// serial_code_Post sets code 26 only after its empty-code check, so an empty entry never
		// becomes the retry target.
		case 26:
			_serial_code_Post.post_make();
			break;
		case 27:
			_Achievement_load_json.post_make();
			break;
		case 28:
			_Update_orgOtogami.post_make();
			break;
		// profile_link_Post sets code 29, and a retry resends the access_token, access_secret and
		// account_type it currently holds.
		case 29:
			_profile_link_Post.post_make();
			break;
		case 30:
			_DetailManager.post_make();
			break;
		case 31:
			_SelectOtogami.prepostpartoner();
			break;
		case 32:
			_Event_Ranking_Post.post_make();
			break;
		case 33:
			_Battle_Result_PostReqest.post_make();
			break;
		case 34:
			_sp_table_post.post_make();
			break;
		case 35:
			_Skill_upgrade_post.post_make();
			break;
		case 36:
			_Select_organization.post_make();
			break;
		case 37:
			_get_otogami_list_post.post_make();
			break;
		}
	}
}
