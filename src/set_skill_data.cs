/*
 * Fills the skill panel for the monster held by DetailManager: icon, name, level, skill points and
 * three skill rows. OnClick sets the header and calls set_skill_icon, which can also be called
 * alone to refresh the rows and SP.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class set_skill_data : MonoBehaviour {

 public Image[] Skill_icons;
 public Text[] Skill_names;
 public Text[] Skill_costs;
 public Image[] Skill_level;
 public Sprite[] Skill_level_sprite;
 public Button[] Skill_Upgrade_Button;
 public Image Otogami_Icon;
 public Text Otogami_name;
 public Text Otogami_SP;
 public Text Otogami_Lv;

 public DetailManager _DetailManager;
 public Skill_DATA _Skill_DATA;
 public PATH_DATA _PATH_DATA;

 public void OnClick()
 {
  AssetBundleCachingLoad.CallLoadSprite(Otogami_Icon, _PATH_DATA.Tex_Otogami_Icon + _DetailManager._API_Detail.otogami_info.monster_number, _DetailManager._API_Detail.otogami_info.monster_number, 0, this);
  set_skill_icon();
  Otogami_name.text = _DetailManager._API_Detail.otogami_info.monster_name;
  Otogami_Lv.text = "Lv " + _DetailManager._API_Detail.otogami_info.curLv + " / " + _DetailManager._API_Detail.otogami_info.maxLv;
  Otogami_SP.text = _DetailManager._API_Detail.otogami_info.skill_point;
 }

 public void set_skill_icon()
 {
  Otogami_SP.text = _DetailManager._API_Detail.otogami_info.skill_point;

  // Exactly three rows are filled; any exception in a row, such as a missing skill_list entry, an
  // unknown skill ID or a non-numeric level, resets that row to placeholders and hides its button.
  for (int i = 0; i < 3; i++)
  {
  
   try
   {
    Skill_icons[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + _DetailManager._API_Detail.skill_list[i].skill_id);

    // The level number indexes Skill_level_sprite directly, so level 2 uses element 2.
    Skill_level[i].sprite = Skill_level_sprite[int.Parse(_DetailManager._API_Detail.skill_list[i].skill_level)];
    Skill_names[i].text = _Skill_DATA.skill_name[_DetailManager._API_Detail.skill_list[i].skill_id];

    if (int.Parse(_DetailManager._API_Detail.skill_list[i].skill_level) == int.Parse(_Skill_DATA.level_max[_DetailManager._API_Detail.skill_list[i].skill_id]))
    {
     Skill_costs[i].text = "-";
    } 
    else 
    {
     // The cost comes from the table at level - 1, so a level 1 skill shows "-" followed by entry
     // 0.
     Skill_costs[i].text = "-" + _Skill_DATA.skill_level_up_table[int.Parse(_DetailManager._API_Detail.skill_list[i].skill_level) - 1];
    }

    Skill_level[i].enabled = true;

    // Here the level strings are compared as text, while the cost check above compares parsed
    // numbers.
    if (_DetailManager._API_Detail.skill_list[i].skill_level == _Skill_DATA.level_max[_DetailManager._API_Detail.skill_list[i].skill_id])
    {
     Skill_Upgrade_Button[i].gameObject.SetActive(false);
    }
    else 
    {
     Skill_Upgrade_Button[i].gameObject.SetActive(true);
    }
   } catch {
    Skill_icons[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "0");
    Skill_level[i].enabled = false;
    Skill_names[i].text = "-";
    Skill_costs[i].text = "-";
    Skill_Upgrade_Button[i].gameObject.SetActive(false);
   }
  }
 }
}
