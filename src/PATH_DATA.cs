/*
 * Asset of path prefixes that callers extend with a name or id. It covers Resources folders for
 * score data and textures, and remote bundle locations for sounds and images. SkillManager, for
 * example, loads an icon from Tex_Skill followed by the skill id.
 */
using UnityEngine;

[CreateAssetMenu]
public class PATH_DATA : ScriptableObject {
    /// <summary>
    /// NonSerialized fields always take these literal values, so edits in the asset have no effect
    /// on them; the other paths can be changed in the inspector.
    /// </summary>
    [System.NonSerialized]
    public string Score_E = "MusicalScores/Expart/";
    [System.NonSerialized]
    public string Score_H = "MusicalScores/Hard/";
    [System.NonSerialized]
    public string Score_N = "MusicalScores/Normal/";

    [System.NonSerialized]
    public string Sounds_demo = "Sounds/Demo/";
    public string Tex_Frame_Rearity = "Texture/image/frame/sprite_frame";
    public string Tex_Frame_Attribution = "Texture/image/frame/sprite_frame_bg";
    public string Tex_Frame_Type = "Texture/image/frame/type/";

    [System.NonSerialized]
	public string Sounds = "https://assets.example/resource/AssetBundle/Android/sound/";
    [System.NonSerialized]
	public string Tex_Otogami_Icon = "https://assets.example/resource/AssetBundle/Android/icon/icon";
    [System.NonSerialized]
	public string Tex_Otogami_recipe = "https://assets.example/resource/AssetBundle/Android/otogami_score/otogami_score";
    [System.NonSerialized]
	public string Tex_Otogami_Thum = "https://assets.example/resource/AssetBundle/Android/thum/thum";

    [System.NonSerialized]
	public string Tex_Skill = "Texture/image/Skills/skill_";
	public string Tex_etc = "Texture/etc/";
	public string Tex_Note = "Texture/image/note/";
	public string Tex_Number1 = "Texture/image/number_1/";
	public string Tex_Number2 = "Texture/image/number_2/";

}
