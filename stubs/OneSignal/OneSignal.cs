// Stand-in for the OneSignal push SDK (no push service here): tags are kept in memory, and the device gets a locally
// generated player id and push token.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
    static readonly string playerId = Guid.NewGuid().ToString();
    static readonly string pushToken = "local-" + Guid.NewGuid().ToString("N");

    // The tags sent so far, key to value (the host and tests read them).
    public static IDictionary<string, string> Tags
    {
        get { return new Dictionary<string, string>(tags); }
    }

    public static void SendTag(string key, string value)
    {
        tags[key] = value;
    }

    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        callback(playerId, pushToken);
    }
}
