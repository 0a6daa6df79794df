// Plugin stand-in: iTween (MoveTo, ScaleTo and ValueTo tweens, each a component stepped every frame on the tweened object).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these curves exist in this stub. iTween's enum has many more, such as easeInQuad,
    /// spring and punch. Any name not listed here logs an error and falls back to linear in ToEase.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInCubic,
        easeOutCirc,
        easeOutQuart,
        easeOutQuint,
        easeOutExpo,
        easeInOutExpo,
        easeInOutQuad,
        easeInBack,
        easeOutBack,
        easeOutElastic
    }

    private enum Kind
    {
        Move,
        Scale,
        Value
    }

    private static readonly List<iTween> live = new List<iTween>();

    private Kind kind;
    private Hashtable args;
    private EaseType ease;
    private float duration;
    private float delay;
    private float elapsed;
    private bool isLocal;
    private bool ignoreTimeScale;
    private bool running;
    private bool done;
    private Vector3 fromVector;
    private Vector3 toVector;
    private float fromValue;
    private float toValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash: the arguments must come in key/value pairs");
            return null;
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Keys: position, or x/y/z; time, delay, easetype, islocal, ignoretimescale, oncomplete(target/params).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    // Keys: scale, or x/y/z (local scale); time, delay, easetype, ignoretimescale, oncomplete(target/params).
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    // Keys: from, to (numbers); onupdate(target) gets the value each frame; time, delay, easetype, ignoretimescale, oncomplete.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    // Stops every tween on the object; their oncomplete is not called.
    public static void Stop(GameObject target)
    {
        foreach (iTween t in live.ToArray())
        {
            if (t == null)
            {
                live.Remove(t);
            }
            else if (t.gameObject == target)
            {
                t.Dispose();
            }
        }
    }

    /// <summary>
    /// Only the keys read here, in Begin and in Callback have any effect. iTween's other keys, such
    /// as speed, looptype and onstart, are ignored by this stub.
    /// </summary>
    private static void Launch(GameObject target, Hashtable raw, Kind kind)
    {
        if (target == null || raw == null)
        {
            Debug.LogError("iTween: no target or no arguments");
            return;
        }
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in raw)
        {
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        // A new move or scale replaces one of the same kind already running on the object.
        if (kind != Kind.Value)
        {
            foreach (iTween t in live.ToArray())
            {
                if (t != null && t.gameObject == target && t.kind == kind && t.running)
                {
                    t.Dispose();
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = a;
        tween.duration = a.Contains("time") ? ToFloat(a["time"]) : 1f;
        tween.delay = a.Contains("delay") ? ToFloat(a["delay"]) : 0f;
        tween.ease = a.Contains("easetype") ? ToEase(a["easetype"]) : EaseType.easeOutExpo;
        tween.isLocal = a.Contains("islocal") && Convert.ToBoolean(a["islocal"]);
        tween.ignoreTimeScale = a.Contains("ignoretimescale") && Convert.ToBoolean(a["ignoretimescale"]);
    }

    private static float ToFloat(object value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    private static EaseType ToEase(object value)
    {
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        try
        {
            return (EaseType)Enum.Parse(typeof(EaseType), value.ToString(), true);
        }
        catch (ArgumentException)
        {
            Debug.LogError("iTween: unknown easetype " + value);
            return EaseType.linear;
        }
    }

    private void Awake()
    {
        live.Add(this);
    }

    private void Update()
    {
        if (done)
        {
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            Begin();
            running = true;
        }
        elapsed += dt;
        float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(p >= 1f ? 1f : Ease(ease, p));
        if (p >= 1f)
        {
            Dispose();
            Callback("oncomplete", args["oncompleteparams"]);
        }
    }

    // Start values are taken when the tween starts running (after its delay).
    private void Begin()
    {
        if (kind == Kind.Value)
        {
            // In this stub, from and to must be numbers. iTween's ValueTo can also tween Vector3,
            // Color and Rect values.
            fromValue = ToFloat(args["from"]);
            toValue = ToFloat(args["to"]);
            return;
        }
        string whole = kind == Kind.Move ? "position" : "scale";
        fromVector = kind == Kind.Scale ? transform.localScale : isLocal ? transform.localPosition : transform.position;
        toVector = fromVector;
        if (args.Contains(whole))
        {
            Transform t = args[whole] as Transform;
            toVector = t != null ? (kind == Kind.Scale ? t.localScale : isLocal ? t.localPosition : t.position) : (Vector3)args[whole];
            return;
        }
        if (args.Contains("x"))
        {
            toVector.x = ToFloat(args["x"]);
        }
        if (args.Contains("y"))
        {
            toVector.y = ToFloat(args["y"]);
        }
        if (args.Contains("z"))
        {
            toVector.z = ToFloat(args["z"]);
        }
    }

    private void Apply(float e)
    {
        if (kind == Kind.Value)
        {
            Callback("onupdate", fromValue + (toValue - fromValue) * e);
            return;
        }
        Vector3 v = fromVector + (toVector - fromVector) * e;
        if (kind == Kind.Scale)
        {
            transform.localScale = v;
        }
        else if (isLocal)
        {
            transform.localPosition = v;
        }
        else
        {
            transform.position = v;
        }
    }

    // Calls the named method (public or not) on the key's target object, or on the tweened object.
    private void Callback(string key, object value)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = args.Contains(key + "target") ? args[key + "target"] as GameObject : gameObject;
        if (target != null)
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Dispose()
    {
        done = true;
        live.Remove(this);
        Destroy(this);
    }

    private void OnDestroy()
    {
        live.Remove(this);
    }

    // Robert Penner's curves as iTween names them, from 0 to 1 (overshooting where the curve does).
    private static float Ease(EaseType type, float v)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeInCubic:
                return v * v * v;
            case EaseType.easeOutCirc:
                v -= 1f;
                return Mathf.Sqrt(1f - v * v);
            case EaseType.easeOutQuart:
                v -= 1f;
                return 1f - v * v * v * v;
            case EaseType.easeOutQuint:
                v -= 1f;
                return v * v * v * v * v + 1f;
            case EaseType.easeOutExpo:
                return 1f - Mathf.Pow(2f, -10f * v);
            case EaseType.easeInOutExpo:
                v *= 2f;
                if (v < 1f)
                {
                    return 0.5f * Mathf.Pow(2f, 10f * (v - 1f));
                }
                return 0.5f * (2f - Mathf.Pow(2f, -10f * (v - 1f)));
            case EaseType.easeInOutQuad:
                v *= 2f;
                if (v < 1f)
                {
                    return 0.5f * v * v;
                }
                v -= 1f;
                return -0.5f * (v * (v - 2f) - 1f);
            case EaseType.easeInBack:
                return v * v * ((s + 1f) * v - s);
            case EaseType.easeOutBack:
                v -= 1f;
                return v * v * ((s + 1f) * v + s) + 1f;
            case EaseType.easeOutElastic:
                if (v <= 0f)
                {
                    return 0f;
                }
                return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
            default:
                return v;
        }
    }
}
