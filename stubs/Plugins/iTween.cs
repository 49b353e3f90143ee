// Stand-in for the iTween animation plug-in: MoveTo and Hash. Not iTween's code. MoveTo puts an iTween
// script on the object that moves its position (local with "islocal") to the "x"/"y"/"z" given, after
// "delay", over "time" seconds of game time, evenly (easing is not followed). A new MoveTo replaces the
// object's running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    bool local, begun;
    float time, delay, elapsed;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.args = args;
        tween.local = args["islocal"] is bool b && b;
        tween.time = Number(args, "time", 1);
        tween.delay = Number(args, "delay", 0);
        tween.elapsed = 0;
        tween.begun = false;
    }

    static float Number(Hashtable h, string key, float otherwise) { return h.ContainsKey(key) ? Convert.ToSingle(h[key]) : otherwise; }

    Vector3 Position
    {
        get { return local ? transform.localPosition : transform.position; }
        set { if (local) transform.localPosition = value; else transform.position = value; }
    }

    void Update()
    {
        if (args == null || (elapsed += Time.deltaTime) < delay) return;
        if (!begun)
        {
            begun = true;
            from = Position;
            to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), Number(args, "z", from.z));
        }
        float k = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1;
        Position = Vector3.Lerp(from, to, k);
        if (k >= 1) args = null;
    }
}
