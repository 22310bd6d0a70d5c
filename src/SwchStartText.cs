using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The song-select start button's label and its state.
/// </summary>
public class SwchStartText : MonoBehaviour {

    public Text Start_Button_Text;

    /// <summary>
    /// 0 => 決定, 1 => 未開放 (previous song not cleared), 2 => 購入 (stage not bought)
    /// </summary>
    public int mode;
}
