/*
 * Runs three ordered skill slots for each side. Every graded note drains the current slot's gauge
 * by skill_charge times a per-grade factor; at zero the slot is ready and a particle effect plays.
 * A click, or a rival grade 4, then shows a cut-in, hands the skill to Skills.skill_management and
 * advances the slot index. The index only grows, so each slot fires at most once per battle. Each
 * side's skill list, level list, icons and covers must line up by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour {

    public Game_Config _Config;
    public Skills _Skills;

    public Otogami_DATA _Otogami_DATA;

    /// <summary>
    /// Drain factor for grades 0 to 4. With skill_charge 3 and a full gauge of 1, one note graded
    /// 0, 1 or 2 (draining 3, 2.1 or 1.5) empties it, grade 3 drains 0.6, and grade 4 drains
    /// nothing.
    /// </summary>
    List<float> DecissionTimes = new List<float> { 1f, 0.7f, 0.5f, 0.2f, 0 };

    bool OnClick_SkillBtton = false;

    public float skill_charge = 3f;

    float[] My_skill_cost = new float[] { 10f, 10f, 10f };

    public Image[] My_Skill_icons;

    public Image[] My_Skill_Covers;

    /// <summary>
    /// Remaining charge per slot: 1 is full and zero or below means ready. The cover images show
    /// this value as their fill amount.
    /// </summary>
    float[] My_skill_gauge = new float[] { 1f, 1f, 1f };

    int MY_Skill_index;

    public Animator My_Skill_CutIN;

    float[] Enemy_skill_cost = new float[] { 10f, 10f, 10f };

    public Image[] Enemy_Skill_icons;

    public Image[] Enemy_Skill_Covers;

    float[] Enemy_skill_gauge = new float[] { 1f, 1f, 1f };

    int Enemy_Skill_index;

    public Animator Enemy_Skill_CutIN;

    public ParticleSystem[] skill_ready;

    public AudioSource _AudioSource;

    public AudioClip Skill_se;
	// Use this for initialization
	void Start () {


	// Loads icons only for filled slots, so each icon array must be at least as long as its skill
	// list.
	for(int i = 0;i < _Otogami_DATA.My_set_skil_list.Count; i++)
	{
		if(_Otogami_DATA.My_set_skil_list[i] != "0")
		{
			My_Skill_icons[i].sprite = Resources.Load<Sprite>(_Config._PATH_DATA.Tex_Skill + _Otogami_DATA.My_set_skil_list[i]);
		}

	}
		for(int i = 0;i < _Otogami_DATA.Enemy_set_skil_list.Count; i++)
		{
          
		if(_Otogami_DATA.Enemy_set_skil_list[i] != "0")
		{
			Enemy_Skill_icons[i].sprite = Resources.Load<Sprite>(_Config._PATH_DATA.Tex_Skill + _Otogami_DATA.Enemy_set_skil_list[i]);
        }
        }
		

	}

    public void OnClickSkill()
    {


        // Fires only when the current slot exists, holds a skill and has fully drained, and
        // skill_cut is off. The cover then refills to mark the slot as spent.
        if (MY_Skill_index >= _Otogami_DATA.My_set_skil_list.Count)
        {
            return;
        }

   
        if(_Otogami_DATA.My_set_skil_list[MY_Skill_index] == "0")
        {
        
            return;
        }


        if (My_skill_gauge[MY_Skill_index] > 0)
        {
            return;
        }


        if(_Config.skill_cut)
        {
            return;
        }

        My_Skill_Covers[MY_Skill_index].fillAmount = 1f;
        Skill_cutin();
    }

    public void Skill_charge(int decision)
    {
     
        // With no current skill, the ready effect is stopped so it does not linger after the last
        // slot is used.
        if (MY_Skill_index >= _Otogami_DATA.My_set_skil_list.Count)
        {
            if (skill_ready[0].isPlaying)
            {
                skill_ready[0].Stop();
            }
            return;
        }

        if (_Otogami_DATA.My_set_skil_list[MY_Skill_index] == "0")
        {
            if (skill_ready[0].isPlaying)
            {
                skill_ready[0].Stop();
            }
            return;
        }
        // Drains only the first slot at or after the current index that still has charge. Once the
        // current slot is ready but unused, later notes start charging the next slot early.
        // Returning when the list runs out also skips the effect update below.
        for (int i = MY_Skill_index; i < My_skill_gauge.Length; i++)
        {
            if (i >= _Otogami_DATA.My_set_skil_list.Count)
            {
                return;
            }
            if (My_skill_gauge[i] > 0)
            {
                My_skill_gauge[i] -= skill_charge * DecissionTimes[decision];
                My_Skill_Covers[i].fillAmount = My_skill_gauge[i];
                break;
            }
        }

        // The effect and sound start only on the note that empties the gauge; while the slot
        // waits, later notes leave the effect running without replaying the sound.
        if (My_skill_gauge[MY_Skill_index] <= 0)
        {
            if(!skill_ready[0].isPlaying)
            {
                skill_ready[0].Play();
                _AudioSource.PlayOneShot(Skill_se);
            }
           
        }
        else
        {
            if(skill_ready[0].isPlaying)
            {
                skill_ready[0].Stop();
            }
        }
    }

    void Skill_cutin()
    {
        StartCoroutine(My_otogami_cutIn());

        // The side code "0" goes with the player's lists and "1" with the rival's. The slot index
        // is read before it is incremented.
        _Skills.skill_management("0", _Otogami_DATA.My_set_skil_list[MY_Skill_index], _Otogami_DATA.My_set_skil_level_list[MY_Skill_index], MY_Skill_index);
        // This single counter counts skills used by both sides.
        _Config.Skill_count++;

        MY_Skill_index++;

    }
	public IEnumerator My_otogami_cutIn()
    {
        My_Skill_CutIN.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        My_Skill_CutIN.gameObject.SetActive(false);
    }


    /// <summary>
    /// Same four checks as the player's version, with Enemy_skill_cut as the block. Enemy calls
    /// this whenever it grades a note 4, so a ready rival skill fires on that grade rather than on
    /// a click.
    /// </summary>
    public void Enemy_OnClickSkill()
    {
        if (Enemy_Skill_index >= _Otogami_DATA.Enemy_set_skil_list.Count)
        {
            return;
        }


        if (_Otogami_DATA.Enemy_set_skil_list[Enemy_Skill_index] == "0")
        {

            return;
        }


        if (Enemy_skill_gauge[Enemy_Skill_index] > 0)
        {
            return;
        }


        if (_Config.Enemy_skill_cut)
        {
            return;
        }

        Enemy_Skill_Covers[Enemy_Skill_index].fillAmount = 1f;
        Enemy_Skill_cutin();
    }

    public void Enemy_Skill_charge(int decision)
    {
        if (Enemy_Skill_index >= _Otogami_DATA.Enemy_set_skil_list.Count)
        {
            if (skill_ready[1].isPlaying)
            {
                skill_ready[1].Stop();
            }
            return;
        }
    
        
		if(_Otogami_DATA.Enemy_set_skil_list[Enemy_Skill_index] == "0")
        {
            if (skill_ready[1].isPlaying)
            {
                skill_ready[1].Stop();
            }
            return;
        }
      
        for(int i = Enemy_Skill_index;i < Enemy_skill_gauge.Length && i < _Otogami_DATA.Enemy_set_skil_list.Count; i++)
        {
          
           // The rival side also stops at an empty slot; the list count bounds the loop, so a
           // list shorter than three entries is not read past its end.
           if(_Otogami_DATA.Enemy_set_skil_list[i] == "0")
           {
              
               return;
           }

            if (Enemy_skill_gauge[i] > 0)
            {
                Enemy_skill_gauge[i] -= skill_charge * DecissionTimes[decision];
                Enemy_Skill_Covers[i].fillAmount = Enemy_skill_gauge[i];
                break;
            }
        }

        // Unlike the player side, the rival's ready effect plays no sound.
        if (Enemy_skill_gauge[Enemy_Skill_index] <= 0)
        {
            if(!skill_ready[1].isPlaying)
            {
                skill_ready[1].Play();
            }
          
        }
        else
        {
            if (skill_ready[1].isPlaying)
            {
                skill_ready[1].Stop();
            }
        }
    }

    void Enemy_Skill_cutin()
    {
        StartCoroutine(Enemy_otogami_cutIn());

        _Skills.skill_management("1", _Otogami_DATA.Enemy_set_skil_list[Enemy_Skill_index], _Otogami_DATA.Enemy_set_skil_level_list[Enemy_Skill_index], Enemy_Skill_index);
        _Config.Skill_count++;

        Enemy_Skill_index++;
    }

    public IEnumerator Enemy_otogami_cutIn()
    {
        Enemy_Skill_CutIN.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        Enemy_Skill_CutIN.gameObject.SetActive(false);
    }
}
