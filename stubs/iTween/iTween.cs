// Stand-in for the iTween tweening library, written from the game's calls. Each tween is an
// iTween component added to the object it moves; it changes its value every Update over the
// frame loop and sends the onstart/onupdate/oncomplete messages named in its hash.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs each tween as a component on the object it changes, stepped in Update by Time.deltaTime and
/// destroyed when it ends or is stopped. This stub reads no looptype or ignoretimescale key, so
/// every tween plays once on scaled time, whereas iTween can loop, ping-pong or ignore the time
/// scale. Its EaseType has only seven of iTween's ease types.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInCubic,
        easeInSine,
        easeInOutSine,
        easeOutBounce
    }

    private enum Kind
    {
        Move,
        Scale,
        Rotate,
        Value
    }

    /// <summary>True from the end of the delay until the tween completes or is stopped.</summary>
    public bool isRunning;

    private static readonly List<iTween> myTweens = new List<iTween>();

    private Kind myKind;
    private Hashtable myArgs;
    private string myName;
    /// <summary>
    /// Without an easetype key a tween is linear here, while iTween's default ease is easeOutExpo.
    /// </summary>
    private EaseType myEase = EaseType.linear;
    private float myDelay;
    private float myTime = 1f;
    private float myElapsed;
    private bool myIsLocal;
    private bool myStarted;
    private bool myStopped;

    // Move, scale and rotate: start and end of the transform value.
    private Vector3 myFrom;
    private Vector3 myTo;
    // Move along a path: the points the curve passes through.
    private Vector3[] myPath;

    // Value tweens: the kind of value and its ends.
    private object myValueFrom;
    private object myValueTo;

    /// <summary>Pairs of key and value; keys are matched without regard to case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // A trailing key with no value is dropped without notice, while iTween's Hash logs an
        // error and returns null for an odd count of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    /// <summary>Stops every tween on the target.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Halt();
        }
    }

    /// <summary>Stops every tween with this name, on any object.</summary>
    public static void StopByName(string name)
    {
        foreach (iTween tween in myTweens.ToArray())
        {
            if (tween != null && tween.myName == name)
            {
                tween.Halt();
            }
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.myName == name)
            {
                tween.Halt();
            }
        }
    }

    /// <summary>Length of the curve a path move follows through these points.</summary>
    public static float PathLength(Vector3[] path)
    {
        float length = 0f;
        if (path == null || path.Length < 2)
        {
            return length;
        }
        int steps = (path.Length - 1) * 20;
        Vector3 previous = PointOnPath(path, 0f);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 point = PointOnPath(path, (float)i / steps);
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        return length;
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // A new move, scale or rotate replaces the one of the same kind already on the target.
        if (kind != Kind.Value)
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old.myKind == kind)
                {
                    old.Halt();
                }
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.myKind = kind;
        tween.myArgs = args;
        tween.myName = args.ContainsKey("name") ? (string)args["name"] : null;
        tween.myIsLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("easetype"))
        {
            tween.myEase = (EaseType)args["easetype"];
        }
        if (args.ContainsKey("delay"))
        {
            tween.myDelay = Convert.ToSingle(args["delay"]);
        }
        if (args.ContainsKey("time"))
        {
            tween.myTime = Convert.ToSingle(args["time"]);
        }
        myTweens.Add(tween);
    }

    void Update()
    {
        if (myStopped)
        {
            return;
        }
        if (!myStarted)
        {
            myDelay -= Time.deltaTime;
            if (myDelay > 0f)
            {
                return;
            }
            Begin();
        }

        myElapsed += Time.deltaTime;
        float t = (myTime <= 0f) ? 1f : Mathf.Clamp01(myElapsed / myTime);
        Apply(Ease(t));

        if (myArgs.ContainsKey("onupdate"))
        {
            object param = myArgs.ContainsKey("onupdateparams") ? myArgs["onupdateparams"] : (myKind == Kind.Value ? CurrentValue(Ease(t)) : null);
            Send("onupdate", param, myArgs.ContainsKey("onupdateparams") || myKind == Kind.Value);
        }

        if (t >= 1f)
        {
            isRunning = false;
            myStopped = true;
            Send("oncomplete", myArgs["oncompleteparams"], myArgs.ContainsKey("oncompleteparams"));
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        myTweens.Remove(this);
    }

    private void Halt()
    {
        isRunning = false;
        myStopped = true;
        Destroy(this);
    }

    /// <summary>Reads the start values once the delay is over, as the object stands then.</summary>
    private void Begin()
    {
        myStarted = true;
        isRunning = true;
        Transform t = transform;
        switch (myKind)
        {
            case Kind.Move:
                myFrom = myIsLocal ? t.localPosition : t.position;
                if (myArgs.ContainsKey("path"))
                {
                    Vector3[] path = (Vector3[])myArgs["path"];
                    bool moveToPath = !myArgs.ContainsKey("movetopath") || (bool)myArgs["movetopath"];
                    if (moveToPath)
                    {
                        myPath = new Vector3[path.Length + 1];
                        myPath[0] = myFrom;
                        Array.Copy(path, 0, myPath, 1, path.Length);
                    }
                    else
                    {
                        myPath = (Vector3[])path.Clone();
                    }
                    myTo = myPath[myPath.Length - 1];
                }
                else
                {
                    myTo = TargetVector(myFrom, "position");
                }
                break;
            case Kind.Scale:
                myFrom = t.localScale;
                myTo = TargetVector(myFrom, "scale");
                break;
            case Kind.Rotate:
                myFrom = myIsLocal ? t.localEulerAngles : t.eulerAngles;
                myTo = TargetVector(myFrom, "rotation");
                break;
            case Kind.Value:
                myValueFrom = myArgs["from"];
                myValueTo = myArgs["to"];
                break;
        }

        if (myArgs.ContainsKey("speed"))
        {
            float distance = (myPath != null) ? PathLength(myPath) : Vector3.Distance(myFrom, myTo);
            myTime = distance / Convert.ToSingle(myArgs["speed"]);
        }

        if (myArgs.ContainsKey("onstart"))
        {
            Send("onstart", myArgs["onstartparams"], myArgs.ContainsKey("onstartparams"));
        }
    }

    /// <summary>The whole vector under the key, or the x/y/z keys over the current value.</summary>
    private Vector3 TargetVector(Vector3 current, string key)
    {
        if (myArgs.ContainsKey(key))
        {
            return (Vector3)myArgs[key];
        }
        Vector3 target = current;
        if (myArgs.ContainsKey("x"))
        {
            target.x = Convert.ToSingle(myArgs["x"]);
        }
        if (myArgs.ContainsKey("y"))
        {
            target.y = Convert.ToSingle(myArgs["y"]);
        }
        if (myArgs.ContainsKey("z"))
        {
            target.z = Convert.ToSingle(myArgs["z"]);
        }
        return target;
    }

    private void Apply(float e)
    {
        Transform t = transform;
        switch (myKind)
        {
            case Kind.Move:
                Vector3 position = (myPath != null) ? PointOnPath(myPath, e) : myFrom + (myTo - myFrom) * e;
                if (myIsLocal)
                {
                    t.localPosition = position;
                }
                else
                {
                    t.position = position;
                }
                break;
            case Kind.Scale:
                t.localScale = myFrom + (myTo - myFrom) * e;
                break;
            case Kind.Rotate:
                // Euler angles are blended as numbers, so a y of 720 turns the object twice.
                Vector3 angles = myFrom + (myTo - myFrom) * e;
                if (myIsLocal)
                {
                    t.localEulerAngles = angles;
                }
                else
                {
                    t.eulerAngles = angles;
                }
                break;
        }
    }

    /// <summary>The blended value of a value tween, of the same kind as its "from".</summary>
    private object CurrentValue(float e)
    {
        if (myValueFrom is int)
        {
            int from = (int)myValueFrom;
            // An int start gives a rounded int here, while iTween turns int arguments into floats,
            // so its onupdate gets a float.
            return (int)Math.Round(from + (Convert.ToSingle(myValueTo) - from) * e);
        }
        if (myValueFrom is Color)
        {
            Color a = (Color)myValueFrom;
            Color b = (Color)myValueTo;
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }
        if (myValueFrom is Vector3)
        {
            Vector3 a = (Vector3)myValueFrom;
            return a + ((Vector3)myValueTo - a) * e;
        }
        if (myValueFrom is Vector2)
        {
            Vector2 a = (Vector2)myValueFrom;
            return a + ((Vector2)myValueTo - a) * e;
        }
        float f = Convert.ToSingle(myValueFrom);
        return f + (Convert.ToSingle(myValueTo) - f) * e;
    }

    /// <summary>Sends the message named under key to its target (the tweened object by default).</summary>
    private void Send(string key, object param, bool hasParam)
    {
        if (!myArgs.ContainsKey(key))
        {
            return;
        }
        GameObject receiver = myArgs.ContainsKey(key + "target") ? (GameObject)myArgs[key + "target"] : gameObject;
        if (receiver == null)
        {
            return;
        }
        string method = (string)myArgs[key];
        if (hasParam)
        {
            receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private float Ease(float t)
    {
        switch (myEase)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case EaseType.easeInOutSine:
                return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
            case EaseType.easeOutBounce:
                return Bounce(t);
            default:
                return t;
        }
    }

    private static float Bounce(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }

    /// <summary>
    /// A point on the smooth curve through every path point (Catmull-Rom), t from 0 to 1. The ends
    /// are extended by mirroring their neighbours.
    /// </summary>
    private static Vector3 PointOnPath(Vector3[] path, float t)
    {
        int count = path.Length;
        if (count == 1)
        {
            return path[0];
        }
        int segments = count - 1;
        int index = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
        float u = t * segments - index;

        Vector3 p1 = path[index];
        Vector3 p2 = path[index + 1];
        Vector3 p0 = (index > 0) ? path[index - 1] : p1 - (p2 - p1);
        Vector3 p3 = (index + 2 < count) ? path[index + 2] : p2 + (p2 - p1);

        return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }
}
