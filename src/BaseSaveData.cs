/*
 * Holds the user ID and the device UUID. The encrypted UUID from the server is turned into plain
 * text with Triple DES before it is stored.
 */
using Donuts;
using UnityEngine;

public abstract class BaseSaveData {
	private const string EncKey = "YOUR_TRIPLE_DES_KEY_HERE";

	/// <summary>
	/// ユーザID
	/// </summary>
	/// <value>The user I.</value>
	public int UserID { get; protected set; }

	/// <summary>
	/// 端末固有IDを復号したもの
	/// </summary>
	public string UUID { get; protected set; }
	
	protected const string UserIDSaveKey = "pid";
	protected const string UUIDSaveKey = "id";
	/// <summary>
	/// とりあえず運用めんどくさいので、暗号化用キーはハードコードしとく
	/// </summary>
	public string DecryptUUID(string encUUID, string iv) {
		return Donuts.Network.NetworkUtil.DecryptByTripleDES(EncKey, iv, encUUID);
	}
	
	/// <summary>
	/// Subclasses override this to persist the values. Calling the base first sets both properties.
	/// </summary>
	public virtual void Save(int userId, string encUUID, string iv) {
		this.UserID = userId;
		this.UUID = DecryptUUID(encUUID, iv);
	}
}
