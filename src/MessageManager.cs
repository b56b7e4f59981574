/*
 * Holds the message table indexed by MessageID. Initialize parses built-in JSON, then Reload
 * overlays a version-named resource asynchronously. Lookups format entries with string.Format.
 */
using System;
using Donuts.Datas;
using Donuts.Common;

public static class MessageManager
{
	public class Loader
	{
		[JsonField]
		public string[] json
		{
			get;
			private set;
		}
	}

	#region Fields


	public static bool IsReady
	{
        get;
        private set;
    }

	private static string[] items;
    
    #endregion Fields

    public static void Initialize(string defaultData)
    {
        items = Json.Parse<Loader>(defaultData).json;
        Reload();
    }

    public static void Reload()
    {
        ResourceManager.Instance.LoadJson<Loader>("message" + Utility.GetVersionString().Replace(".", string.Empty), (loader) =>
        {
            if(loader != null)
            {
                // Loaded entries replace defaults by index, and later indexes keep their defaults.
                // A loaded array longer than the default one makes this copy throw.
                for(int i = 0; i < loader.json.Length; i++)
                {
                    items[i] = loader.json[i];
                }
            }
            // Set even when loading fails, so lookups then use the default texts.
            IsReady = true;
        });
    }

    public static string GetRawMessage(this MessageID id)
    {
        if (id == MessageID.None)
        {
            return string.Empty;
        }
        else if (!IsReady)
        {
            // Every message reads "OK" until loading completes.
            return "OK";
        }
        else
        {
            return items[(int)id];
        }
    }

	public static string GetMessage(this MessageID id, params object[] param)
    {
        return string.Format(GetRawMessage(id), param);
	}

	/// <summary>
	/// Named by `using MessageNS = MessageManager.MessageNS;`; the files call nothing in it.
	/// </summary>
	public static class MessageNS
	{
	}
}
