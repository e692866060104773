// Stand-in for the iTween tweening script (a third-party plug-in; not its code): the calls that
// ExtensionMethods makes. A tween is a component on the tweened object that interpolates over the
// engine's frames with its easing, loops where asked, sends onupdate with each value and, at the
// end, oncomplete (with oncompleteparams) to oncompletetarget by SendMessage.
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce }
    public enum LoopType { none, loop }

    string type;
    Vector3 from, to;
    float time, elapsed;
    EaseType ease;
    LoopType loop;
    Hashtable args;
    bool begun;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", (Vector3)args["position"], args);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", (Vector3)args["scale"], args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", (Vector3)args["rotation"], args);
    /// <summary>Fades the alpha of the object's UI Image.</summary>
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, "fade", new Vector3((float)args["alpha"], 0, 0), args);
    public static void ValueTo(GameObject target, Hashtable args)
    {
        var t = Launch(target, "value", new Vector3((float)args["to"], 0, 0), args);
        if (t == null) return;
        t.from = new Vector3((float)args["from"], 0, 0);
        t.begun = true;
    }

    /// <summary>Stops every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) Destroy(t);
    }

    static iTween Launch(GameObject target, string type, Vector3 to, Hashtable args)
    {
        float time = args.ContainsKey("time") ? (float)args["time"] : 1f;
        var running = target.GetComponents<iTween>().Where(t => t.type == type).ToList();
        // The same tween asked for again while it runs (a drag asks every frame) runs on; any
        // other stops the running one of the same kind on the object.
        if (running.Any(t => t.to == to && t.time == time)) return null;
        foreach (var old in running) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.to = to;
        tween.args = args;
        tween.time = time;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        return tween;
    }

    Vector3 Current()
    {
        if (type == "move") return transform.position;
        if (type == "scale") return transform.localScale;
        if (type == "rotate") return transform.eulerAngles;
        return new Vector3(GetComponent<Image>().color.a, 0, 0);
    }

    void Apply(Vector3 v)
    {
        if (type == "move") transform.position = v;
        else if (type == "scale") transform.localScale = v;
        else if (type == "rotate") transform.eulerAngles = v;
        else if (type == "fade") { var img = GetComponent<Image>(); var c = img.color; c.a = v.x; img.color = c; }
        else Send("onupdate", "onupdatetarget", v.x);
    }

    void Send(string callback, string targetKey, object value)
    {
        var name = args[callback] as string;
        var target = args[targetKey] as GameObject ?? gameObject;
        if (!string.IsNullOrEmpty(name) && target != null) target.SendMessage(name, value);
    }

    void Update()
    {
        if (!begun) { from = Current(); begun = true; }
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        Apply(Vector3.LerpUnclamped(from, to, Ease(t)));
        if (t < 1) return;
        if (loop == LoopType.loop) { elapsed = 0; Apply(from); return; }
        Destroy(this);
        Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
    }

    float Ease(float t)
    {
        if (ease == EaseType.linear) return t;
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
        if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + .984375f;
    }
}
