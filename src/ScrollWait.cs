/*
 * Keeps the button disabled while a carousel jump animation runs, because it watches the wait flag
 * once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ScrollWait : MonoBehaviour
{
    public FixedScrollRect _FixedScrollRect;
    public Button _Button;

    // Start is called before the first frame update
    void Start()
    {
        // Both streams watch the same flag. One disables the button when wait turns false.
        this.ObserveEveryValueChanged(_ => _FixedScrollRect.wait)
        .Where(_ => !_FixedScrollRect.wait)
        .Subscribe(_ =>
        {
            _Button.enabled = false;
        });
        this.ObserveEveryValueChanged(_ => _FixedScrollRect.wait)
        .Where(_ => _FixedScrollRect.wait == true)
        .Subscribe(_ =>
        {
            // The other stream enables the button when wait is true again.
            _Button.enabled = true;
        });
    }
}
