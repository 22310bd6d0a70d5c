/*
 * Shows a story page: sets the background sprite indexed by chapter, reveals the background and
 * loads the text asset at filepath from Resources into the text field.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Story_text_set : MonoBehaviour
{
	public GameObject Story_background;
	public Image Story_background_image;
	public Sprite[] Story_background_splites;
	public Text Story_text;

	public void OnSelect(string filepath, int page, int chapter){
		Story_background_image.sprite = Story_background_splites[chapter];
		Story_background.SetActive(true);
		var text_txt = Resources.Load(filepath) as TextAsset;
		Story_text.text = text_txt.text;
	}
}
