/*
 * Holds the image, stock text and name text of one item entry for other scripts to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeBonus : MonoBehaviour
{
	public Image ItemImage;
	public Text ItemStock;
	public Text ItemName;
}
