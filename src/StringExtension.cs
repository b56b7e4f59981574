/*
 * String helpers for case conversion, enum parsing and counting, and for wrapping text in
 * rich-text color and size tags. ToRed with a RedType splits on newlines, colors a chosen range of
 * lines with the single-string ToRed, and joins them back together.
 */
using System;
using System.Linq;

// RedType is declared once, in Messages.cs.
public static class StringExtension {

    /// <summary>
    /// 文字列をcamelCaseからsnake_caseに変換する
    /// </summary>
    /// <param name="str">変換元文字列</param>
    /// <returns>変換結果文字列</returns>
    public static string CamelToSnake(this string str) {
        // Each uppercase letter becomes an underscore plus its lowercase form: "userName" gives
        // "user_name" and "UserName" gives "_user_name". Aggregate without a seed throws on an
        // empty string.
        return str.Select(x => char.IsUpper(x) ? "_" + char.ToLower(x) : x.ToString()).Aggregate((a, b) => a + b);
    }

    public static T ToEnum<T>(this string str) where T : struct, IComparable, IFormattable, IConvertible {
        // Enum.Parse throws for names that are not defined.
        return (T)Enum.Parse(typeof(T), str);
    }

    /// <summary>
    /// 文字列を列挙値に変換する(名前が定義されていなければfalse)
    /// </summary>
    public static bool TryParseEnum<T>(this string str, out T result) where T : struct {
        // Enum.TryParse also accepts numeric text such as "99"; IsDefined then rejects any value
        // without a declared name.
        return Enum.TryParse(str, out result) && Enum.IsDefined(typeof(T), result);
    }

    /// <summary>
    /// 指定行を赤文字に変換する
    /// </summary>
    public static string ToRed(this string str, RedType type) {
        var splitStr = str.Split('\n');
        var start = 0;
        var end = splitStr.Length;

        switch (type) {
            case RedType.OnlyFirst:
                end = 1;
                break;
            case RedType.OnlyLast:
                start = end - 1;
                break;
            case RedType.ExceptFirst:
                start++;
                break;
            case RedType.ExceptLast:
                end--;
                break;
        }

        for (var i = start; i < end; i++) {
            splitStr[i] = splitStr[i].ToRed();
        }

        // Join here is the LinqExtension helper, which wraps string.Join.
        return splitStr.Join("\n");
    }

    public static string ToRed(this string str) {
        return str.SetColor("#ff0066");
    }

    public static string SetColor(this string str, string colorCode) {
        return "<color=" + colorCode + ">" + str + "</color>";
    }

    public static bool IsNullOrWhiteSpace(this string str) {
        // Trim removes all whitespace, so a string made only of spaces and tabs counts as empty.
        return str == null || str.Trim() == string.Empty;
    }

    public static string ToNonBreakingSpace(this string str) {
        // Non-breaking spaces stop text wrapping from splitting a line at those spaces.
        return str.Replace(' ', '\u00A0');
    }

    public static string SetFontSize(this string str, int fontSize) {
        return "<size=" + fontSize + ">" + str + "</size>";
    }

    /// <summary>
    /// 指定した文字列の含有数を返す.
    /// </summary>
    /// <param name="str">対象文字列</param>
    /// <param name="target">検索文字列</param>
    /// <returns>含有数</returns>
    public static int CountChar(this string str, string target) {
        // Counts the characters removed: for a one-character target this is the number of
        // occurrences, but "abab" with the target "ab" gives 4.
        return str.Length - str.Replace(target, string.Empty).Length;
    }
}
