/*
 * Migrates the user ID and UUID from a legacy file on Android external storage into the game's
 * key-value save store. Values found in the file are decoded and copied into the store; otherwise
 * the store's own values are used. Save and Delete keep both places in step.
 */
using Donuts;
using System;
using System.Text;
using UnityEngine;

#pragma warning disable 0219
/// <summary>
/// 旧データから移行するためのクラスだよー
/// </summary>
public class SaveData : BaseSaveData{
	private OldDataFile data;
	
	/// <summary>
	/// 旧セーブデータの書き出しに使ってたキーよー。
	/// 絶対に変更しないでください。
	/// </summary>
	private readonly byte[] Rand = new byte[36];
	
	public SaveData(string service) {
		StringBuilder sb = new StringBuilder();
		using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment")) {
			using (AndroidJavaObject file = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
				sb.Append(file.Call<string>("toString"));
				sb.Append("/.t7s/");
			};
		};

		string path = sb.ToString();
		if(!System.IO.Directory.Exists(path)) {
			System.IO.Directory.CreateDirectory(path);
		}
		// The SHA-1 hex digest of service is appended to the directory path, so the file name is
		// 40 hex characters followed by .kc.
		using (var hashALgorythm = new System.Security.Cryptography.SHA1CryptoServiceProvider()) {
			byte[] hash = hashALgorythm.ComputeHash(System.Text.Encoding.ASCII.GetBytes(service));
			foreach (byte b in hash) {
				sb.Append(string.Format("{0,0:x2}", b));
			}
			data = new OldDataFile(sb + ".kc");
			if (data.ContainsKey(UserIDSaveKey)) {
				UserID = Int32.Parse(decrypt(data[UserIDSaveKey]));
				SaveManager.SetInt(UserIDSaveKey, UserID);
			}
			else {
				UserID = SaveManager.GetInt(UserIDSaveKey, 0);
			}
			
			if (data.ContainsKey(UUIDSaveKey)) {
				UUID = decrypt(data[UUIDSaveKey]);
				SaveManager.SetString(UUIDSaveKey, UUID);
			}
			else {
				UUID = SaveManager.GetString(UUIDSaveKey, null);
			}
		}
	}
	
	/// <summary>
	/// The base call decrypts the UUID first. The legacy file then receives the re-encoded values,
	/// and the store receives the plain ones.
	/// </summary>
	public override void Save(int userId, string encUUID, string iv) {
		base.Save(userId, encUUID, iv);
		data[UserIDSaveKey] = encrypt(UserID.ToString());
		data[UUIDSaveKey] = encrypt(UUID);
		data.Save();
		SaveManager.SetInt(UserIDSaveKey, UserID);
		SaveManager.SetString(UUIDSaveKey, UUID);
		SaveManager.Save();
	}
	
	public void Delete() {
		data.Delete();
		SaveManager.DeleteKey(UserIDSaveKey);
		SaveManager.DeleteKey(UUIDSaveKey);
		SaveManager.Save();
	}
	
	/// <summary>
	/// 旧データの復号。このスクリプトは絶対に実行されないと思うんだけど念のため。
	/// </summary>
	private string decrypt(string str) {
		// Reads the text as two-digit hex pairs and XORs each byte with Rand at the same index. At
		// most 36 bytes are processed.
		byte[] result = new byte[str.Length / 2];
		for(int i = 0; i < Mathf.Min(result.Length, Rand.Length); i++) {
			byte b = System.Convert.ToByte(str.Substring(i * 2, 2), 16);
			result[i] = (byte)(b ^ Rand[i]);
		}
		return System.Text.Encoding.ASCII.GetString(result);
	}
	
	/// <summary>
	/// 旧データの保存を行いたければ実装してください
	/// </summary>
	private string encrypt(string str) {
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < Mathf.Min(str.Length, Rand.Length); i++) {
			sb.Append(System.Convert.ToString(str[i] ^ Rand[i], 16));
		}
		return sb.ToString();
	}
}
