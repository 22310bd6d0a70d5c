/*
 * Spends a song's stamina cost on click, skipping the spend if stamina is short, then saves the
 * remaining stamina and experience as JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class lossStamina : MonoBehaviour {

    public User_DATA _User_DATA;
    public MUSIC_DATA _MUSIC_DATA;

    /// <summary>
    /// Cleared on each click and restored only on the too-low path, so after one spend later clicks
    /// return early.
    /// </summary>
    bool can_charge = true;

    public void Onclick () {
        if (!can_charge) {
            return;
        }

        can_charge = false;

        // Equal values pass, e.g. stamina 5, cost 5 leaves 0.
        if (_User_DATA.stamina < _MUSIC_DATA.loss_stamina) {
            can_charge = true;
            return;
        }

        _User_DATA.stamina -= _MUSIC_DATA.loss_stamina;
        
        Dictionary<string,string> dic =new Dictionary<string, string>(){
            {"stamina",""+_User_DATA.stamina },
            {"exp",""+_User_DATA.experience },
        };
        Save_Json.FileWrite("stamina", JsonMapper.ToJson(dic));
    }
}
