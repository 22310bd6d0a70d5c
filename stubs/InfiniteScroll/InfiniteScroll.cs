// Plain stand-in for the infinite-scroll plug-in's InfiniteScroll, written for this project from
// the scripts' calls. It draws and recycles nothing: on Start it lists the RectTransforms of the
// items under it, and keeps the direction and item size set in the scene.
using System.Collections.Generic;
using UnityEngine;

public class InfiniteScroll : MonoBehaviour
{
    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }

    public ScrollDirection direction;
    /// <summary>Width (or height) of one item; 2208 on the world map.</summary>
    public float ItemScale;
    public List<RectTransform> m_itemList = new List<RectTransform>();

    void Start()
    {
        foreach (Transform item in transform)
        {
            m_itemList.Add((RectTransform)item);
        }
    }
}
