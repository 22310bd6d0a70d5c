/*
 * Plays the awakening sequence for one score: shows its recipe image, plays particles, swaps to
 * the creature icon, then reveals the return button and drops the selected score from the shared
 * score data before rebuilding the score list. The images use the score_ID passed in, while the
 * removal uses now_select_score_id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Awake_anime : MonoBehaviour {
    public PATH_DATA _PATH_DATA;
    public Image Otogami_image;
    public ParticleSystem Awake_particle;
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public GameObject return_button;
    public Make_Node_Score _Make_Node_Score;
    int number;

	public void awake_anime(string score_ID)
    {
        // Throws KeyNotFoundException if score_ID is not in monster_number; the number is kept in
        // a field so the coroutine can reuse it for the icon.
        number = _Otogami_Score_DATA.monster_number[score_ID];
        AssetBundleCachingLoad.CallLoadSprite(Otogami_image, _PATH_DATA.Tex_Otogami_recipe + number,
                                              string.Empty + number, 0, this);
        StartCoroutine(awake(score_ID));
    }

    IEnumerator awake(string score_ID)
    {
        // Timeline after the call: particles at 1.0 s, icon swap at 1.4 s, cleanup at 1.9 s.
        yield return new WaitForSeconds(1.0f);
        Awake_particle.gameObject.SetActive(true);
        Awake_particle.Play(true);
        yield return new WaitForSeconds(0.4f);

        AssetBundleCachingLoad.CallLoadSprite(Otogami_image, _PATH_DATA.Tex_Otogami_Icon + number,
                                              string.Empty + number, 0, this);

        yield return new WaitForSeconds(0.5f);
        return_button.SetActive(true);
        Awake_particle.gameObject.SetActive(false);
        // Removing a missing key returns false in both List and Dictionary, so running this
        // cleanup again does not throw.
        _Otogami_Score_DATA.sort_otogami_id.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.monster_number.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.recipe_name.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.rank.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.cost.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.protect.Remove(_Otogami_Score_DATA.now_select_score_id);
        _Otogami_Score_DATA.regdate.Remove(_Otogami_Score_DATA.now_select_score_id);
        // The list is rebuilt after the removals so the removed score gets no node.
        _Make_Node_Score.make_node_score();
    }
}
