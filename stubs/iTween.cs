// Stand-in for the iTween plug-in: ValueTo tweens a number linearly from "from" to "to" and sends
// it to "onUpdate" every frame, then "oncompleteparams" to "onComplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable _args;
    private float _time;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) => target.AddComponent<iTween>()._args = args;

    private float Get(string key) => _args.ContainsKey(key) ? Convert.ToSingle(_args[key]) : 0f;

    private void Update()
    {
        _time += Time.deltaTime;
        float duration = Get("time"), t = _time - Get("delay");
        if (t < 0) return;
        float k = duration <= 0 ? 1f : Math.Min(1f, t / duration);
        if (_args["onUpdate"] is string onUpdate) SendMessage(onUpdate, Get("from") + (Get("to") - Get("from")) * k);
        if (k < 1f) return;
        if (_args["onComplete"] is string onComplete) SendMessage(onComplete, _args["oncompleteparams"]);
        Destroy(this);
    }
}
