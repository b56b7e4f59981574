/// <summary>
/// Stores and restores the chosen ComboType for each category under a key built from the loading
/// scene, "Card" and the category name. Loading falls back to GetDateDesc for Order and to All
/// otherwise. Contains is true only when every flag in c is set.
/// </summary>
public static class ComboCategoryExtension
{
    public static bool Contains(this ComboCategory self, ComboCategory c)
    {
        return (self & c) == c;
    }

    private static string getSaveKey(this ComboCategory self)
    {
        return Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadingScene + "Card" + self;
    }

    public static void SaveType(this ComboCategory self, ComboBoxItem item)
    {
        SaveManager.SetString(self.getSaveKey(), item.Type.ToString());
    }

    public static ComboType LoadType(this ComboCategory self)
    {
        var def = self == ComboCategory.Order ? ComboType.GetDateDesc : ComboType.All;
        return SaveManager.GetString(self.getSaveKey(), def.ToString()).ToEnum<ComboType>();
    }
}
