using System;
using System.Collections.Generic;
using Donuts;
using Crypt = Donuts.Crypt;
using UnityEngine;

/// <summary>
/// セーブ管理クラス
/// </summary>
public static class SaveManager {
    /// <summary>
    /// Holds decoded values by key string so PlayerPrefs is decrypted only once per key until it is
    /// deleted or cleared.
    /// </summary>
    private static Dictionary<string, object> cache = new Dictionary<string, object>();

	/// <summary>
	/// 指定キーから保存した 整数型 の値を呼び出します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static int GetInt(object key, int defaultValue = 0)
    {
        return getBase<int>(key.ToString(), defaultValue, dec => BitConverter.ToInt32(dec, 0));
	}

	/// <summary>
	/// 指定キーから保存した 浮動小数点型 の値を呼び出します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static float GetFloat(object key, float defaultValue = 0)
    {
        return getBase<float>(key.ToString(), defaultValue, dec => BitConverter.ToSingle(dec, 0));
	}

	/// <summary>
	/// 指定キーから保存した ブール値 の値を呼び出します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static bool GetBool(object key, bool defaultValue = false)
    {
        // Only a stored 1 reads as true; any other integer reads as false.
        return GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	/// <summary>
	/// 指定キーから保存した 文字列型 の値を呼び出します
	/// </summary>
	public static string GetString(object key, string defaultValue = "")
    {
        return getBase<string>(key.ToString(), defaultValue, dec => System.Text.Encoding.UTF8.GetString(dec));
	}

    /// <summary>
    /// キャッシュまたは保存データから値を取得します
    /// </summary>
    private static T getBase<T>(string key, T defaultValue, Func<byte[], object> decoder)
    {
        if (!cache.ContainsKey(key))
        {
            string saved = PlayerPrefs.GetString(key, string.Empty);
            // A missing key caches the default, so a later call with a different default still
            // returns the first one.
            if (saved == string.Empty)
            {
                cache[key] = defaultValue;
            }
            else
            {
                try
                {
                    byte[] decrypted = Crypt.Manager.Decrypt<byte[]>(Convert.FromBase64String(saved));
                    cache[key] = decoder(decrypted);
                }
                catch (Exception)
                {
                    // Unreadable or undecryptable data falls back to the default rather than
                    // throwing.
                    cache[key] = defaultValue;
                }
            }
        }
        // The cast fails if one key is read as a different type than was cached, e.g. GetFloat
        // after SetInt.
        return (T)cache[key];
    }

	/// <summary>
	/// 指定キーに 整数型 の値を保存します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetInt(object key, int value)
    {
        setBase<int>(key.ToString(), value);
	}

	/// <summary>
	/// 指定キーに 浮動小数点型 の値を保存します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetFloat(object key, float value)
    {
        setBase<float>(key.ToString(), value);
	}

	/// <summary>
	/// 指定キーに 文字列型 の値を保存します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetString(object key, string value)
    {
        setBase<string>(key.ToString(), value);
	}

	/// <summary>
	/// 指定キーに ブール値 の値を保存します
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetBool(object key, bool value)
    {
        SetInt(key, value ? 1 : 0);
	}

    /// <summary>
    /// 暗号化して保存します
    /// </summary>
    private static void setBase<T>(string key, T value)
    {
        // The cache is updated before encryption, so the new value is visible right away even
        // before Save writes PlayerPrefs to disk.
        cache[key] = value;
        byte[] encrypted = Crypt.Manager.Encrypt<T>(value);
        PlayerPrefs.SetString(key, Convert.ToBase64String(encrypted));
    }

	/// <summary>
	/// 指定キーの値を削除します
	/// </summary>
	/// <param name="key">Key.</param>
	public static void DeleteKey(object key)
    {
        cache.Remove(key.ToString());
        PlayerPrefs.DeleteKey(key.ToString());
	}

	/// <summary>
	/// 保存します
	/// </summary>
	public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static bool HasKey(object key)
    {
        return PlayerPrefs.HasKey(key.ToString());
    }

    /// <summary>
    /// 新規ユーザー用にデータを削除
    /// </summary>
    public static void ClearForNewData()
    {
        // 絶対に削除してはいけないデータを削除しないよう考慮して実装する
        
        // SaveKey.rev
        // SaveKey.tutorialrev
        int rev = GetInt(SaveKey.rev);
        int tutorialRev = GetInt(SaveKey.tutorialrev);

        // Both revisions are read before DeleteAll and written back afterwards, so downloaded-data
        // revisions survive a reset.
        PlayerPrefs.DeleteAll();
        cache.Clear();

        SetInt(SaveKey.rev, rev);
        SetInt(SaveKey.tutorialrev, tutorialRev);
    }
}
