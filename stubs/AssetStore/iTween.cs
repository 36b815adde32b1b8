// Stand-in for an asset-store script: iTween tweens a value, position, rotation or scale over frames and calls back
// by SendMessage. Each tween is an iTween component on the tweened object, run by its own Update, so it pauses while
// the object is inactive and dies with it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo, easeInOutExpo }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Value, Move, Rotate, Scale }

    private Kind kind;
    private Hashtable args;
    private float duration;
    private float elapsed;
    private EaseType easeType;
    private LoopType loopType;
    private bool started;
    private bool reverse;
    private Vector3 from;
    private Vector3 to;

    /// <summary>
    /// Pairs the arguments as key, value; keys match whatever their case.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2, StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Tweens the number from "from" to "to" and hands each value, as a float, to "onupdate".
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

    /// <summary>
    /// Moves to "position" (world), facing "looktarget" (Transform or Vector3) if given.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);

    /// <summary>
    /// Rotates to the euler angles "rotation" (world) the shorter way round each axis.
    /// </summary>
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate);

    /// <summary>
    /// Scales to "scale" (local).
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.Contains("easetype") ? ParseEnum<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
        tween.loopType = args.Contains("looptype") ? ParseEnum<LoopType>(args["looptype"]) : LoopType.none;
    }

    private static T ParseEnum<T>(object value) where T : struct
    {
        return value is T ? (T)value : (T)Enum.Parse(typeof(T), value.ToString(), true);
    }

    // The start values are taken in the first frame, as the tween begins.
    private void Begin()
    {
        switch (kind)
        {
            case Kind.Value:
                from = new Vector3(Convert.ToSingle(args["from"]), 0f, 0f);
                to = new Vector3(Convert.ToSingle(args["to"]), 0f, 0f);
                break;
            case Kind.Move:
                from = transform.position;
                to = (Vector3)args["position"];
                break;
            case Kind.Rotate:
                from = transform.rotation.eulerAngles;
                to = (Vector3)args["rotation"];
                for (int i = 0; i < 3; i++)
                {
                    to[i] = from[i] + (((to[i] - from[i]) % 360f + 540f) % 360f - 180f);
                }
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = (Vector3)args["scale"];
                break;
        }
    }

    private void Update()
    {
        // A copy made by Instantiate lacks the arguments (not serialized data): it ends.
        if (args == null)
        {
            Destroy(this);
            return;
        }
        if (!started)
        {
            Begin();
            started = true;
        }

        // The margin keeps the sum of frame times from missing the end by a rounding error.
        elapsed += Time.deltaTime;
        if (elapsed < duration - 0.0001f)
        {
            float p = elapsed / duration;
            Apply(Ease(reverse ? 1f - p : p));
            return;
        }

        Apply(reverse ? 0f : 1f);
        if (loopType == LoopType.none)
        {
            Send("oncomplete", null);
            Destroy(this);
        }
        else
        {
            elapsed = 0f;
            reverse = loopType == LoopType.pingPong && !reverse;
        }
    }

    private float Ease(float p)
    {
        switch (easeType)
        {
            case EaseType.easeOutExpo:
                return 1f - Mathf.Pow(2f, -10f * p);
            case EaseType.easeInOutExpo:
                p *= 2f;
                return p < 1f ? 0.5f * Mathf.Pow(2f, 10f * (p - 1f)) : 0.5f * (2f - Mathf.Pow(2f, -10f * (p - 1f)));
            default:
                return p;
        }
    }

    // Sets the tweened property to the eased fraction e (exactly the end value at 1), then calls onupdate.
    private void Apply(float e)
    {
        Vector3 v = e == 1f ? to : from + (to - from) * e;
        switch (kind)
        {
            case Kind.Value:
                Send("onupdate", v.x);
                return;
            case Kind.Move:
                transform.position = v;
                if (args.Contains("looktarget"))
                {
                    Transform look = args["looktarget"] as Transform;
                    Vector3 direction = (look != null ? look.position : (Vector3)args["looktarget"]) - v;
                    if (direction != Vector3.zero)
                    {
                        transform.rotation = Quaternion.LookRotation(direction);
                    }
                }
                break;
            case Kind.Rotate:
                transform.rotation = Quaternion.Euler(v);
                break;
            case Kind.Scale:
                transform.localScale = v;
                break;
        }
        Send("onupdate", null);
    }

    // Calls the method named by key on this object (oncomplete: on "oncompletetarget" if given).
    private void Send(string key, object value)
    {
        if (args[key] is string method)
        {
            GameObject target = key == "oncomplete" && args["oncompletetarget"] is GameObject other ? other : gameObject;
            if (value == null)
            {
                target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
