/*
 * Holds one album entry for an icon node. At wake it finds the AlbumController on a root object
 * named "AlbumController"; the leading slash makes Find search from the hierarchy root.
 */
using UnityEngine;
using UnityEngine.UI;
public class AlbumNode : MonoBehaviour {

	private AlbumController		albumController;
	private API_Album_info	info;

	public Image				otogami_image;
	public Image				frame_image;
	public Text					name_text;
	public Text					number_text;

	private void Awake () {
		albumController = transform.Find ("/AlbumController").gameObject.GetComponent<AlbumController>();
	}

	/// <summary>
	/// アイコンに紐付く情報の登録
	/// </summary>
	/// <param name="album">アルバム情報</param>
	public void setAlbumInfo(API_Album_info album) {
		info = album;
	}

	/// <summary>
	/// 選択した場合コールバック
	/// </summary>
	public void getSelect() {
	}
}
