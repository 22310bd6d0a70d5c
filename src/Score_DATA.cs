/*
 * Asset shared across the battle scripts. Enemy writes Enemy_Decision_Count and Enemy_Max_Combo,
 * Gauge_controller seeds and accumulates the two battle scores, and My_Combo_Bounus scales the
 * player's damage.
 */
using UnityEngine;

[CreateAssetMenu]
public class Score_DATA : ScriptableObject {

    [System.NonSerialized]
    public int My_Score;
    public int[] My_Decision_Count;
    [System.NonSerialized]
    public int Max_Combo;
    [System.NonSerialized]
    public int Skill_Count;

    [System.NonSerialized]
    public int My_Otogami_Bounus;

    public float My_Combo_Bounus = 1;

    /// <summary>
    /// Indexed by grade 0 to 4, so it needs at least five entries.
    /// </summary>
    public int[] Enemy_Decision_Count;
    [System.NonSerialized]
    public int Enemy_Max_Combo;
    public float Enemy_Combo_Bounus = 1;

    [System.NonSerialized]
    public bool Misstion;
    [System.NonSerialized]
    public int misson_group;
    [System.NonSerialized]
    public int mssion_value;

    [System.NonSerialized]
    public int capture;

    public float battle_My_Score;
    public float battle_Enemy_Score;

}
