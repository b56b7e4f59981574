/// <summary>
/// Formats a number with an English ordinal suffix: 1, 2 and 3 get st, nd and rd, and every other
/// value gets th. The long overload casts to int first.
/// </summary>
public static class NumberExtension {
    public static string ToOrdinal(this int num) {
        switch (num) {
            case 1: return "1st";
            case 2: return "2nd";
            case 3: return "3rd";
            default: return num + "th";
        }
    }

    public static string ToOrdinal(this long num) {
        return ToOrdinal((int)num);
    }
}
