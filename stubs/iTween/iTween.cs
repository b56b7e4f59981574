// Stand-in for the iTween library's iTween component (library not available here): move/scale/rotate/value tweens
// driven by Hash arguments. Timing: a tween is an iTween component on its target; each Update advances it by
// Time.deltaTime (the unscaled frame step with "ignoretimescale") over "time" seconds (or distance / "speed") after
// "delay", with the "easetype" curve. At the end it sets the end value, sends "onupdate" (ValueTo) and "oncomplete"
// (with "oncompleteparams") to "onupdatetarget"/"oncompletetarget" (default: the tweened object) by method name, as
// SendMessage does, and removes itself; "loop" and "pingPong" tweens run until Stop. Keys are matched case-insensitively;
// a new tween ends an older one of the same kind (e.g. move/to) on the object.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only a subset of iTween's ease types is defined here; iTween also has others such as
    /// easeInQuad, easeOutBounce, spring and punch, and a Hash naming one of them makes Enum.Parse
    /// throw in CleanArgs.
    /// </summary>
    public enum EaseType
    {
        easeOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        linear,
        easeInBack,
        easeOutBack,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private const float DefaultTime = 1f;
    private const EaseType DefaultEase = EaseType.easeOutExpo;

    [NonSerialized] public string type;
    [NonSerialized] public string method;
    [NonSerialized] public float time;
    [NonSerialized] public float delay;
    [NonSerialized] public EaseType easeType;
    [NonSerialized] public LoopType loopType;
    [NonSerialized] public bool isRunning;

    [NonSerialized] private Hashtable args;
    [NonSerialized] private bool useRealTime;
    [NonSerialized] private bool stopped;
    [NonSerialized] private float delayLeft;
    [NonSerialized] private float percentage;
    [NonSerialized] private bool reverse;
    [NonSerialized] private float lastRealTime;
    [NonSerialized] private Vector3 startVector;
    [NonSerialized] private Vector3 endVector;
    [NonSerialized] private float startFloat;
    [NonSerialized] private float endFloat;

    public static Hashtable Hash(params object[] args)
    {
        var hashTable = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) hashTable.Add(args[i], args[i + 1]);
        return hashTable;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
    public static void MoveAdd(GameObject target, Vector3 amount, float time) { MoveAdd(target, Hash("amount", amount, "time", time)); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    // Ends every tween on the object at once, without its callbacks.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    private static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null) throw new ArgumentNullException("target");
        Hashtable cleaned = CleanArgs(args ?? new Hashtable());
        foreach (iTween other in target.GetComponents<iTween>())
            if (!other.stopped && other.type == type && other.method == method) other.Dispose();
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(type, method, cleaned);
    }

    // Lower-case keys; numbers as float; easetype/looptype names as enums.
    private static Hashtable CleanArgs(Hashtable args)
    {
        var cleaned = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            string key = entry.Key.ToString().ToLowerInvariant();
            object value = entry.Value;
            if (value is int || value is double || value is long || value is short || value is decimal) value = Convert.ToSingle(value);
            cleaned[key] = value;
        }
        if (cleaned["easetype"] is string) cleaned["easetype"] = Enum.Parse(typeof(EaseType), (string)cleaned["easetype"], true);
        if (cleaned["looptype"] is string) cleaned["looptype"] = Enum.Parse(typeof(LoopType), (string)cleaned["looptype"], true);
        return cleaned;
    }

    private void Setup(string type, string method, Hashtable args)
    {
        this.type = type;
        this.method = method;
        this.args = args;
        time = args.Contains("time") ? (float)args["time"] : DefaultTime;
        delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : DefaultEase;
        loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        useRealTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        delayLeft = delay;
        lastRealTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (stopped) return;
        if (args == null)
        {
            // A copy made by Instantiate carries no arguments (they are not serialized): it removes itself.
            Dispose();
            return;
        }
        float delta = useRealTime ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
        lastRealTime = Time.realtimeSinceStartup;

        if (!isRunning)
        {
            delayLeft -= delta;
            if (delayLeft > 0f) return;
            delta = -delayLeft;
            Begin();
        }

        percentage += time > 0f ? delta / time : 1f;
        if (percentage < 1f)
        {
            Apply(reverse ? 1f - percentage : percentage);
            return;
        }

        switch (loopType)
        {
            case LoopType.loop:
                percentage = 0f;
                Apply(0f);
                break;
            case LoopType.pingPong:
                Apply(reverse ? 0f : 1f);
                percentage = 0f;
                reverse = !reverse;
                break;
            default:
                Apply(1f);
                Dispose();
                SendCallback("oncomplete", "oncompletetarget", args["oncompleteparams"]);
                break;
        }
    }

    // Takes the start and end values when the tween starts running (after its delay).
    private void Begin()
    {
        // Unlike iTween, which sends "onstart" (with "onstartparams") when a tween begins, this
        // stub sends no start callback.
        isRunning = true;
        Transform t = transform;
        switch (type)
        {
            case "move":
                startVector = t.position;
                // The "islocal", "space" and "path" keys are ignored in this stub: MoveTo always
                // tweens the world position in a straight line and add/by always offset along the
                // object's own rotation, whereas iTween can move the local position, follow a path
                // and use world space.
                if (method == "to") endVector = Target(startVector, "position", tr => tr.position);
                else endVector = startVector + t.rotation * Amount();
                break;
            case "scale":
                startVector = t.localScale;
                if (method == "to") endVector = Target(startVector, "scale", tr => tr.localScale);
                else endVector = startVector + Amount();
                break;
            case "rotate":
                startVector = t.eulerAngles;
                endVector = Target(startVector, "rotation", tr => tr.eulerAngles);
                break;
            case "value":
                // A missing "from" or "to" counts as 0 here and only numbers work
                // (Convert.ToSingle throws for a Vector3), whereas iTween logs an error and starts
                // no tween when "onupdate", "from" or "to" is missing, and also tweens vectors,
                // colours and rects.
                startFloat = args.Contains("from") ? Convert.ToSingle(args["from"]) : 0f;
                endFloat = args.Contains("to") ? Convert.ToSingle(args["to"]) : 0f;
                break;
        }
        if (args.Contains("speed") && (float)args["speed"] > 0f)
        {
            float distance = type == "value" ? Math.Abs(endFloat - startFloat) : (endVector - startVector).magnitude;
            time = distance / (float)args["speed"];
        }
    }

    // "key" as a Vector3 or Transform, else the start with "x"/"y"/"z" replaced.
    private Vector3 Target(Vector3 start, string key, Func<Transform, Vector3> ofTransform)
    {
        object value = args[key];
        if (value is Vector3) return (Vector3)value;
        if (value is Vector2) return (Vector2)value;
        if (value is Transform) return ofTransform((Transform)value);
        Vector3 end = start;
        if (args.Contains("x")) end.x = (float)args["x"];
        if (args.Contains("y")) end.y = (float)args["y"];
        if (args.Contains("z")) end.z = (float)args["z"];
        return end;
    }

    // "amount" as a Vector3, else "x"/"y"/"z".
    private Vector3 Amount()
    {
        object value = args["amount"];
        if (value is Vector3) return (Vector3)value;
        if (value is Vector2) return (Vector2)value;
        return new Vector3(
            args.Contains("x") ? (float)args["x"] : 0f,
            args.Contains("y") ? (float)args["y"] : 0f,
            args.Contains("z") ? (float)args["z"] : 0f);
    }

    private void Apply(float t)
    {
        float e = Ease(easeType, t);
        Transform tr = transform;
        switch (type)
        {
            case "move":
                tr.position = startVector + (endVector - startVector) * e;
                break;
            case "scale":
                tr.localScale = startVector + (endVector - startVector) * e;
                break;
            case "rotate":
                tr.eulerAngles = new Vector3(Clerp(startVector.x, endVector.x, e), Clerp(startVector.y, endVector.y, e), Clerp(startVector.z, endVector.z, e));
                break;
            case "value":
                SendCallback("onupdate", "onupdatetarget", startFloat + (endFloat - startFloat) * e);
                break;
        }
    }

    private void Dispose()
    {
        if (stopped) return;
        stopped = true;
        isRunning = false;
        Destroy(this);
    }

    // Calls the named method on every behaviour of the target object, passing the value when the method takes one.
    private void SendCallback(string methodKey, string targetKey, object value)
    {
        string methodName = args[methodKey] as string;
        if (string.IsNullOrEmpty(methodName)) return;
        GameObject target = args[targetKey] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = FindMethod(behaviour.GetType(), methodName);
            if (m == null) continue;
            try { m.Invoke(behaviour, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length <= 1) return m;
        }
        return null;
    }

    // Shortest way round between two angles in degrees.
    private static float Clerp(float start, float end, float value)
    {
        float diff = ((end - start) % 360f + 540f) % 360f - 180f;
        return start + diff * value;
    }

    private static float Ease(EaseType ease, float t)
    {
        const float back = 1.70158f;
        switch (ease)
        {
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic:
            {
                float u = t * 2f;
                if (u < 1f) return 0.5f * u * u * u;
                u -= 2f;
                return 0.5f * (u * u * u + 2f);
            }
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2.0);
            // The three expo curves return exactly 0 at t = 0 and exactly 1 at t = 1 here;
            // iTween's formulas stop up to about 0.001 short of those ends, for example
            // easeOutExpo at t = 1 gives 1 - 2^-10 ≈ 0.999.
            case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
            case EaseType.easeInOutExpo:
            {
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                float u = t * 2f;
                if (u < 1f) return 0.5f * (float)Math.Pow(2.0, 10.0 * (u - 1.0));
                return 0.5f * (float)(2.0 - Math.Pow(2.0, -10.0 * (u - 1.0)));
            }
            case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
            case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((back + 1f) * u + back) + 1f; }
            default: return t;
        }
    }
}
