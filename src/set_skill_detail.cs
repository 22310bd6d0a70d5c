/*
 * Fills the skill upgrade dialog for one skill of the monster in set_skill_data's DetailManager.
 * OnClick shows the current level in row 0. Unless the skill is at its maximum, it also shows the
 * next level in rows 1 and 2 with its cost. It then enables the upgrade button only when the skill
 * is not maxed and the monster's SP covers the cost. OnClickSkill refreshes row 2 for a skill and
 * opens the confirm view. Skill duration is shown as skill_time / 100 × (level - 1)² + 4 seconds,
 * rounded down where the shown level is the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class set_skill_detail : MonoBehaviour {

 public PATH_DATA _PATH_DATA;
 public Skill_DATA _Skill_DATA;

 public Image[] Skill_icon; 
 public Text[] Skill_level;
 public Image[] Skill_level_icon;
 public Text[] Skill_content;
 public Text[] Slill_time;
 public Text Skill_name;

 public Text confirm;
 public Text Skill_Cost;
 public Button Skill_Upgrade_Button;

 /// <summary>
 /// Indexed by skill level; rows 1 and 2 index it with level + 1.
 /// </summary>
 public Sprite[] Skill_level_sprite;

 /// <summary>
 /// Index of the skill last opened with OnClick.
 /// </summary>
 public int select_skill_number;

 public set_skill_data _set_skill_data;
 public GameObject set_skill_Confirm_view;

 public void OnClick(int skill_number)
 {
  select_skill_number = skill_number;
  // Name and content come from Skill_DATA by skill ID; an unknown ID throws, and OnClick has no
  // catch.
  Skill_name.text = _Skill_DATA.skill_name[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];

  // Both sides are strings, so this compares the current level with the skill's maximum as text.
  if (_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level 
   == _Skill_DATA.level_max[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id])
  {
   // Every element of Skill_icon gets the same skill's icon.
   for (int i = 0; i < Skill_icon.Length; i++)
   {
    Skill_icon[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id);
   }

   Skill_level[0].text = "Lv " + _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level;
   Skill_level_icon[0].sprite = Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level)];
   Skill_content[0].text = _Skill_DATA.content[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];

   // For example, skill_time 200 at level 3 gives 200 / 100 × (3 - 1)² + 4 = 12, floored to 12 and
   // shown as 12.0秒.
   Slill_time[0].text = Mathf.Floor(
    (_Skill_DATA.skill_time[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f) 
    * Mathf.Pow(int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1, 2) + 4
    ).ToString("f1") + "秒";

   // At maximum only row 1 is blanked; row 2 keeps whatever it showed before.
   Skill_level[1].text = string.Empty;
   Skill_level_icon[1].enabled = false;
   Skill_content[1].text = string.Empty;
   Slill_time[1].text = string.Empty;

   Skill_Cost.text = "-";
   Skill_Upgrade_Button.interactable = false;
   confirm.text = "スキルレベルが最大になりました。";
  }
  else
  {
   for (int i = 0; i < Skill_icon.Length; i++)
   {
    Skill_icon[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id);
   }
   Skill_level[0].text = "Lv " + _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level;
   Skill_level_icon[0].sprite = Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level)];
   Skill_content[0].text = _Skill_DATA.content[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];

   // Same formula without flooring, so skill_time 150 at level 2 gives 1.5 × 1 + 4 = 5.5, shown as
   // 5.5秒.
   Slill_time[0].text = (
    (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
    * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1, 2)+4
    ).ToString("f1") + "秒";
   // Rows 1 and 2 both describe the next level, level + 1, which is why their time formulas use
   // level² as its (level - 1)² term.
   Skill_level_icon[1].enabled = true;
   Skill_level[1].text = "Lv " + (int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1);
   Skill_level_icon[1].sprite = Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1];
   Skill_content[1].text = _Skill_DATA.content[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];

   // The next level is built as a string to compare as text with level_max; when it is the maximum
   // the time is floored and printed without the f1 format, e.g. skill_time 200 at level 3 gives 2
   // × 9 + 4 = 22 and shows 22秒.
   if (string.Empty + (int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1) == _Skill_DATA.level_max[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id])
   {
    Slill_time[1].text = Mathf.Floor(
    (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f) 
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level), 2) + 4
     ) + "秒";
   }
   else
   {
    Slill_time[1].text = (
     (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) , 2)+4
     ).ToString("f1") + "秒";
   }

   Skill_level[2].text = "Lv " + (int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1);
   Skill_level_icon[2].sprite = Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1];
   Skill_content[2].text = _Skill_DATA.content[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];
   if (string.Empty + (int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) + 1) == _Skill_DATA.level_max[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id])
   {
    Slill_time[2].text = Mathf.Floor(
     (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level), 2) + 4
     ) + "秒";
   }
   else
   {
    Slill_time[2].text = (
     (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level), 2)+4
     ).ToString("f1") + "秒";
   }
   // The cost is the table entry at level - 1, the same index set_skill_data uses.
   Skill_Cost.text = "-" + _Skill_DATA.skill_level_up_table[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1];
   Skill_Upgrade_Button.interactable = true;
   confirm.text = "オトガミのSPを消費して、スキルを強化しますか？";
  }
  // This runs after both branches, so too little SP turns off the button even after it was enabled
  // in the branch above. SP is compared with the same level - 1 cost entry.
  if (int.Parse(_set_skill_data._DetailManager._API_Detail.otogami_info.skill_point) < _Skill_DATA.skill_level_up_table[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1])
  {
   Skill_Upgrade_Button.interactable = false;
  }
 }

 /// <summary>
 /// Refreshes only row 2 with the skill's current level, then opens the confirm view; any
 /// exception, such as a bad index or a non-numeric level, leaves the view closed with row 2 partly
 /// updated.
 /// </summary>
 public void OnClickSkill(int skill_number)
 {
  try
  {
   Skill_icon[2].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id);

   Skill_level[2].text = "Lv " + int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level);
   Skill_level_icon[2].sprite = Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level)];
   Skill_content[2].text = _Skill_DATA.content[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id];

   // Unlike OnClick's next-level rows, the time here uses (level - 1)², so it describes the
   // current level.
   if (_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level == _Skill_DATA.level_max[_set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id])
   {
    Slill_time[2].text = Mathf.Floor(
     (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1, 2) + 4
     ) + "秒";
   }
   else
   {
    Slill_time[2].text = (
     (_Skill_DATA.skill_time[ _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_id] / 100.0f)
     * Mathf.Pow(int.Parse( _set_skill_data._DetailManager._API_Detail.skill_list[skill_number].skill_level) - 1, 2)+4
     ).ToString("f1") + "秒";
   }

   set_skill_Confirm_view.SetActive(true);
  } catch {
  
  }
  
 }

}
