/*
 * Switches the carousel and its infinite scroll off and on together.
 */
using UnityEngine;

public class ScrollStop : MonoBehaviour
{
    public FixedScrollRect _FixedScrollRect;
    public InfiniteScroll _InfiniteScroll;

    public void Stop()
    {
        // Update stops, so snapping and crrent_world both pause.
        _FixedScrollRect.enabled = false;
        _InfiniteScroll.enabled = false;
    }
    public void ReStart()
    {
        _FixedScrollRect.enabled = true;
        _InfiniteScroll.enabled = true;
    }

}
