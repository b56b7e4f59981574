// Stand-in for the game server's UUID handover (server not available here): Triple-DES CBC/PKCS7 with the key the game
// holds (BaseSaveData's), the inverse of NetworkUtil.DecryptByTripleDES.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class UuidCipher
	{
		static string key;

		// BaseSaveData's private constant, read from the game's own assembly so that both ends hold one key.
		public static string Key
		{
			get
			{
				if (key == null) {
					FieldInfo encKey = typeof(BaseSaveData).GetField("EncKey", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
					key = encKey == null ? null : encKey.GetRawConstantValue() as string;
					if (string.IsNullOrEmpty(key)) {
						throw new InvalidOperationException("BaseSaveData holds no EncKey constant");
					}
				}
				return key;
			}
		}

		// eud (Base64 cipher text of the UUID's UTF-8 bytes) and ivs (Base64 of a fresh 8-byte IV).
		public static (string Eud, string Ivs) Encrypt(string uuid)
		{
			using (TripleDES des = TripleDES.Create()) {
				des.Key = Encoding.UTF8.GetBytes(Key);
				byte[] iv = RandomNumberGenerator.GetBytes(8);
				byte[] cipher = des.EncryptCbc(Encoding.UTF8.GetBytes(uuid), iv, PaddingMode.PKCS7);
				return (Convert.ToBase64String(cipher), Convert.ToBase64String(iv));
			}
		}
	}
}
