// Stand-in for the iTween animation plug-in: MoveTo and Hash. Not iTween's code. MoveTo puts an iTween
// script on the object that moves its local position's y to the "y" given over "time" seconds of game
// time, evenly. The scripts' other keys (islocal true, delay 0, easing) are not read. A new MoveTo
// replaces the object's running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool running, begun;
    float y, time, elapsed;
    Vector3 from;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.y = Convert.ToSingle(args["y"]);
        tween.time = Convert.ToSingle(args["time"]);
        tween.elapsed = 0;
        tween.running = true;
        tween.begun = false;
    }

    void Update()
    {
        if (!running) return;
        if (!begun)
        {
            begun = true;
            from = transform.localPosition;
        }
        elapsed += Time.deltaTime;
        float k = Mathf.Clamp01(elapsed / time);
        transform.localPosition = Vector3.Lerp(from, new Vector3(from.x, y, from.z), k);
        running = k < 1;
    }
}
