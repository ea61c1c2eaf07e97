// A small working replacement for the iTween tweening library: RotateTo only, the one tween src/ uses.
// It turns the object's z angle the short way round to the target over scaled time, eased, then sends
// the oncomplete message to the object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutElastic }

    float from, turn, time, elapsed;
    EaseType easeType;
    string oncomplete;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.eulerAngles.z;
        tween.turn = ((((Vector3)args["rotation"]).z - tween.from) % 360 + 540) % 360 - 180;
        tween.time = Convert.ToSingle(args["time"]);
        tween.easeType = (EaseType)args["easeType"];
        tween.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Math.Min(elapsed / time, 1);
        if (easeType == EaseType.easeOutElastic) t = t == 1 ? 1 : (float)(1 + Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3));
        transform.eulerAngles = new Vector3(0, 0, from + turn * t);
        if (elapsed < time) return;
        Destroy(this);
        if (oncomplete != null) gameObject.SendMessage(oncomplete);
    }
}
