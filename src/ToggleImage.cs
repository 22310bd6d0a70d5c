/*
 * Shows offGraphic only while the Toggle on the same object is off, setting it once in Start and
 * again on every value change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ToggleのisOnフラグに従って表示を切り替えるコンポーネント
/// </summary>

[RequireComponent(typeof(Toggle))]
public class ToggleImage : MonoBehaviour{
    //KeepスクリプトでInspector上でアタッチ
    public Graphic offGraphic;

    void Start()
    {
        Toggle toggle = this.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((value) => { this.OnValueChanged(value); });

        // Unlike the change handler, this line needs offGraphic assigned.
        offGraphic.enabled = !toggle.isOn;
    }

    private void OnValueChanged(bool value)
    {
        if (this.offGraphic != null)
        {
            this.offGraphic.enabled = !value;
        }

    }
}
