using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Charges and restores the player's stamina, and saves it to the "stamina" file after each
/// change.
/// </summary>
public class StaminaController : MonoBehaviour {

    public User_DATA _User_DATA;
    public MUSIC_DATA _MUSIC_DATA;

    /// <summary>
    /// Charges loss_stamina once; when short, nothing is charged.
    /// </summary>
    public void consume_stamina () {
        if (_User_DATA.stamina < _MUSIC_DATA.loss_stamina) {
            return;
        }
        _User_DATA.stamina -= _MUSIC_DATA.loss_stamina;
        save ();
    }

    public void recoverMax () {
        _User_DATA.stamina = _User_DATA.max_stamina;
        save ();
    }

    public void OnChangeSceane () {
        save ();
    }

    void save () {
        Dictionary<string,string> dic = new Dictionary<string, string>(){
            {"stamina",""+_User_DATA.stamina },
            {"exp",""+_User_DATA.experience },
        };
        Save_Json.FileWrite("stamina", JsonMapper.ToJson(dic));
    }
}
