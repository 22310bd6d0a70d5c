/*
 * Debug panel for Skill_DATA: buttons raise or lower the debag counter and redraw it in text, and
 * a toggle flips enemy, which Start first resets to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skillset_Debag : MonoBehaviour
{
    public Text text;
    public Skill_DATA _Skill_DATA;
    public Slider _Slider;

    // Use this for initialization
    void Start()
    {
        text.text = _Skill_DATA.debag + "";
        _Skill_DATA.enemy = false;
    }

    public void togle()
    {
        _Skill_DATA.enemy = !_Skill_DATA.enemy;
    }

    public void Onpuls()
    {
        _Skill_DATA.debag++;
        text.text = _Skill_DATA.debag + "";
    }

    public void Onmainus()
    {
        _Skill_DATA.debag--;
        text.text = _Skill_DATA.debag + "";
    }
}
