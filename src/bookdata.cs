/*
 * Carries the text path, page, chapter and title for one story act node.
 */
using UnityEngine;
using UnityEngine.UI;

public class bookdata : MonoBehaviour
{
	public string filepath;
	public int page;
	public int chapter;
	public string title;
}
