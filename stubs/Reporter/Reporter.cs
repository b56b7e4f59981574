// Stand-in for the in-game log viewer asset's Reporter (asset not available here): keeps the log lines the engine
// reports while enabled; OnGUIDraw builds the text it would show instead of drawing.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    readonly List<string> lines = new List<string>();

    public IList<string> Lines
    {
        get { return lines.AsReadOnly(); }
    }

    public string ShownText { get; private set; }

    void OnEnable()
    {
        Application.logMessageReceived += onLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= onLog;
    }

    void onLog(string condition, string stackTrace, LogType type)
    {
        lines.Add("[" + type + "] " + condition);
    }

    public void OnGUIDraw()
    {
        ShownText = string.Join("\n", lines);
    }
}
