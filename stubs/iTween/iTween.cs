// Stand-in for iTween: tweens position, scale, rotation, audio volume or a plain value on the frame loop.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutCubic, easeInOutCubic, easeInBack, easeOutBack, easeInOutBack, easeOutElastic, easeOutBounce }
    public enum LoopType { none, loop, pingPong }

    string kind;            // "move", "scale", "rotate", "shake", "value" or "audio"
    string mode;            // "to", "add" or "from"
    Hashtable args;
    Vector3 given;          // the axes named in the hash (hasX/Y/Z), or the amount to add or shake
    bool hasX, hasY, hasZ;
    Vector3 start, end;
    bool isLocal, ignoreTimeScale, begun, stopped, valueIsFloat;
    float time, delay, elapsed;
    EaseType? easeType;
    LoopType loopType;
    AudioSource audioSource;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "to"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio", "to"); }

    // Removes every tween on the object.
    public static void Stop(GameObject target) { Stop(target, ""); }

    // Removes the tweens of a type: "scale", "ScaleTo", "move", ...
    public static void Stop(GameObject target, string type)
    {
        type = type.ToLower();
        foreach (iTween tween in target.GetComponents<iTween>())
            if (!tween.stopped && (type == "" || type.StartsWith(tween.kind))) tween.stop();
    }

    static void Launch(GameObject target, Hashtable args, string kind, string mode)
    {
        Stop(target, kind);    // the newer tween of a kind wins
        iTween tween = target.AddComponent<iTween>();
        tween.setup(new Hashtable(args), kind, mode);    // a copy: callers change their hash afterwards
    }

    void setup(Hashtable hash, string kind, string mode)
    {
        args = hash;
        this.kind = kind;
        this.mode = mode;
        isLocal = args.Contains("islocal") && (bool)args["islocal"];
        ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        // A speed argument is not read here, unlike iTween itself, which can take a speed in place
        // of a time.
        time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        if (args.Contains("easetype")) easeType = (EaseType)args["easetype"];
        loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        audioSource = args["audiosource"] as AudioSource;

        object v = args[kind == "move" ? "position" : kind == "rotate" ? "rotation" : kind];
        if (v is Transform) v = isLocal ? ((Transform)v).localPosition : ((Transform)v).position;
        if (v is Vector3) { given = (Vector3)v; hasX = hasY = hasZ = true; }
        if (args.Contains("x")) { given.x = System.Convert.ToSingle(args["x"]); hasX = true; }
        if (args.Contains("y")) { given.y = System.Convert.ToSingle(args["y"]); hasY = true; }
        if (args.Contains("z")) { given.z = System.Convert.ToSingle(args["z"]); hasZ = true; }
        if (args.Contains("volume")) { given.x = System.Convert.ToSingle(args["volume"]); hasX = true; }

        if (mode == "from")
        {
            end = read();
            write(named(end));
        }
    }

    void Update()
    {
        if (stopped) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return;
            dt = -delay;    // the rest of this frame runs the tween
        }
        if (!begun) begin();

        elapsed += dt;
        if (time > 0 && elapsed < time) { apply(elapsed / time); return; }

        apply(1);
        if (loopType == LoopType.none)
        {
            stop();
            callback("oncomplete", args["oncompleteparams"]);
            return;
        }
        elapsed = 0;
        if (loopType == LoopType.pingPong) { Vector3 s = start; start = end; end = s; }
    }

    // First step, after the delay: record where it starts.
    void begin()
    {
        begun = true;
        if (kind == "value")
        {
            object from = args["from"], to = args["to"];
            // Only floats and Vector3 are handled: any other from/to value goes through
            // Convert.ToSingle. iTween itself also tweens colors, rects and Vector2 values.
            valueIsFloat = !(from is Vector3);
            start = toVector(from);
            end = toVector(to);
        }
        else
        {
            start = read();
            if (kind == "shake") end = start;
            else if (mode == "to") end = named(start);
            else if (mode == "add") end = start + given;
        }
        callback("onstart", null);
    }

    void apply(float t)
    {
        Vector3 v;
        if (t >= 1) v = end;
        else if (kind == "shake")
            v = start + new Vector3(given.x * Random.Range(-1f, 1f), given.y * Random.Range(-1f, 1f), given.z * Random.Range(-1f, 1f)) * (1 - t);
        else v = start + (end - start) * ease(t);
        write(v);

        if (kind != "value") callback("onupdate", null);
        else if (valueIsFloat) callback("onupdate", v.x);
        else callback("onupdate", v);
    }

    void stop()
    {
        stopped = true;
        Destroy(this);
    }

    // The value with the axes the hash names replaced.
    Vector3 named(Vector3 v)
    {
        return new Vector3(hasX ? given.x : v.x, hasY ? given.y : v.y, hasZ ? given.z : v.z);
    }

    static Vector3 toVector(object v)
    {
        return v is Vector3 ? (Vector3)v : new Vector3(System.Convert.ToSingle(v), 0, 0);
    }

    Vector3 read()
    {
        switch (kind)
        {
            case "move": case "shake": return isLocal ? transform.localPosition : transform.position;
            case "scale": return transform.localScale;
            case "rotate": return isLocal ? transform.localEulerAngles : transform.eulerAngles;
            case "audio": return new Vector3(audioSource.volume, 0, 0);
        }
        return start;
    }

    void write(Vector3 v)
    {
        switch (kind)
        {
            case "move": case "shake":
                if (isLocal) transform.localPosition = v; else transform.position = v;
                break;
            case "scale": transform.localScale = v; break;
            case "rotate":
                if (isLocal) transform.localEulerAngles = v; else transform.eulerAngles = v;
                break;
            case "audio": audioSource.volume = v.x; break;
        }
    }

    // Sends the "on..." message to the "on...target" object, or to this one; a missing method is ignored.
    void callback(string name, object value)
    {
        string method = args[name] as string;
        if (method == null) return;
        GameObject target = args[name + "target"] as GameObject;
        if (target == null) target = gameObject;
        target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    float ease(float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1, c2 = c1 * 1.525f;
        switch (easeType)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutCubic: return 1 - System.MathF.Pow(1 - t, 3);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - System.MathF.Pow(2 - 2 * t, 3) / 2;
            case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case EaseType.easeOutBack: return 1 + c3 * System.MathF.Pow(t - 1, 3) + c1 * System.MathF.Pow(t - 1, 2);
            case EaseType.easeInOutBack:
                return t < 0.5f
                    ? System.MathF.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2
                    : (System.MathF.Pow(2 * t - 2, 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
            case EaseType.easeOutElastic:
                return t <= 0 ? 0 : System.MathF.Pow(2, -10 * t) * System.MathF.Sin((10 * t - 0.75f) * 2 * System.MathF.PI / 3) + 1;
            case EaseType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1 / d) return n * t * t;
                if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d;
                return n * t * t + 0.984375f;
        }
        return 1 - System.MathF.Pow(2, -10 * t);    // no easetype: ease out, exponential
    }
}
