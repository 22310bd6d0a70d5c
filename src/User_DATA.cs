/*
 * Asset holding the user's account details and progress counters. The NonSerialized strings,
 * including the ids, key, email and version strings, are never written to the asset and reset to
 * their initial values on each load. Rank, stamina, money and the other plain fields persist as
 * serialized values.
 */
using UnityEngine;

[CreateAssetMenu]
public class User_DATA : ScriptableObject {

	[System.NonSerialized]
	public string user_id = string.Empty;

	[System.NonSerialized]
	public string user_name = string.Empty;
	
	[System.NonSerialized]
	public string user_code = string.Empty;

	[System.NonSerialized]
	public string user_common_key = string.Empty;
	
	[System.NonSerialized]
	public string user_email = string.Empty;

	[System.NonSerialized]
	public string lastlogin = string.Empty;

	[System.NonSerialized]
	public string ua = string.Empty;

	[System.NonSerialized]
	public string deviceToken = string.Empty;

	[System.NonSerialized]
	public string app_version = "1.2.0";
    
    [System.NonSerialized]
    public string data_version = "1.0.0";
    
	public int rank;
	public int life;
	/// <summary>
	/// Both defaults of 50 apply only to a newly created asset.
	/// </summary>
	public int stamina = 50;
	public int max_stamina = 50;
	public int experience;
	public int max_experience;
	public int money;
    public string User_Icon_Otogami_Number;
    public string User_Icon_Frame_name = "sprite_frame_0";
	public int box_limit;

	[System.NonSerialized]
	public bool OngameStart = true;
	public int stone;
	public int piece;

}
