/*
 * Stores named JSON texts as AES-encrypted files under persistentDataPath/Database and decrypts
 * them on load. A missing file loads as an empty string.
 */
using UnityEngine;
using System.IO;
using System.Text;

public static class Save_Json {
	public static string FileLoad(string name) {

		// JSON文字
		string JsonString = "";

		// Pathを作る
		string path = Application.persistentDataPath + "/Database/";

		// ファイルが無かったら止める
		if (!File.Exists(path + name + ".json")) {
			// 空の文字を返しとく
			return string.Empty;
		}

		// Jsonファイル読み込むためのEncode
		Encoding encoding = Encoding.GetEncoding(65001);
		// ファイル読み込み
		string EncryptString = File.ReadAllText(path + name + ".json", encoding);

		// The text read from disk is the encrypted form written by FileWrite, and it is turned
		// back into JSON here.
		JsonString = AvoEx.AesEncryptor.DecryptString (EncryptString);

		// 中身を返す
		return JsonString;
	}

	public static void FileWrite(string name, string jsontext) {
		// Pathを作る
		string path = Application.persistentDataPath + "/Database/";

		// ディレクトリが無かったら作る
		if(!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		// The whole JSON is encrypted before it reaches the file, and an existing file of the same
		// name is overwritten.
		string EncryptString = AvoEx.AesEncryptor.Encrypt(jsontext);

		// ファイルに出力
		File.WriteAllText(path + name + ".json", EncryptString);
	}
}
