/// <summary>
/// Lists background choices and maps each one to an image file name. White is an alias of
/// WhiteOnly, sharing value 4 and its file, and GetFileName returns null for None and for any value
/// not listed.
/// </summary>
public enum Background {
    OldScene = 1,
    WhiteOneStripeBlue = 2,
    Office = 3,
    WhiteOnly = 4,
    Audition = 5,
    Lesson = 6,
    Stage = 7,
    SeventhStreet = 8,
    PrivateLessonGame = 9,
    None = 10,
    White = WhiteOnly,
    Gray = 11
}

public static class BackgroundExt {
    public static string GetFileName(this Background self) {
        switch (self) {
            case Background.OldScene: return "bg_01.jpg";
            case Background.WhiteOneStripeBlue: return "bg_02.jpg";
            case Background.Office: return "bg_002.jpg";
            case Background.WhiteOnly: return "bg_03.jpg";
            case Background.Audition: return "bg_003.jpg";
            case Background.Lesson: return "bg_004.jpg";
            case Background.Stage: return "bg_014.jpg";
            case Background.SeventhStreet: return "bg_023.jpg";
            case Background.PrivateLessonGame: return "bg_900.jpg";
            case Background.Gray: return "bg_gray.jpg";
            // Reached for None and for undefined numeric values, such as a stored ID of 12.
            default: return null;
        }
    }
}
