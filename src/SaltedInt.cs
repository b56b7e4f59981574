/*
 * Stores an int as a shared static salt minus the value, and works the value back out on each
 * read.
 */
using Donuts.Common;
using Donuts.Sound;
using UnityEngine;

/// <summary>
/// 応急処置のためのソルト付き数値クラス。
/// int型を使うと脆弱性が起きるので、このクラスを使うべき。
/// valueへの直接アクセスを封じる
/// </summary>
public class SaltedInt
{
    /// <summary>
    /// Every instance's Value is read against the current Salt, so a value stored before
    /// RegenerateSalt reads back shifted by the change.
    /// </summary>
    public static int Salt { get; private set; }

    public static void RegenerateSalt()
    {
        // Random eight-digit salt.
        SaltedInt.Salt = UnityEngine.Random.Range(10000000, 100000000);
    }

    public static SaltedInt FromSaltedValue(int saltedValue, int salt)
    {
        // saltedValue is worked back out with the given salt and then stored again against the
        // current one.
        return new SaltedInt(salt - saltedValue);
    }

    public SaltedInt(int value = 0)
    {
        this.Value = value;
    }

    public int SaltedValue
    {
        get;
        private set;
    }

    public int Value
    {
        get
        {
            return Salt - this.SaltedValue;
        }
        set
        {
            // Example: Salt 50000000 and value 120 store 49999880.
            this.SaltedValue = Salt - value;
        }
    }
}
