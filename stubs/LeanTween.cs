// Replacement for the LeanTween tweening library (not to be had here): the tweens the game's scripts start
// run over frames with their ease, set the value each frame and then call onComplete; cancel stops an
// object's tweens. Written from the game's calls; Host.Frame ticks it once a frame after Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float passed;
    internal bool started;
    internal Func<bool> alive;
    /// <summary>Reads the start value when the tween first runs and gives the setter for an eased ratio.</summary>
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal LeanTweenType ease = LeanTweenType.linear;

    public Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1 - (float)Math.Pow(1 - t, 3);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: return 1 - (float)Math.Pow(1 - t, 4);
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 4) / 2;
            case LeanTweenType.easeInExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
            case LeanTweenType.easeOutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInOutExpo:
                if (t == 0 || t == 1) return t;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
            case LeanTweenType.easeInBack: return 2.70158f * t * t * t - 1.70158f * t * t;
            case LeanTweenType.easeOutBack: return 1 + 2.70158f * (float)Math.Pow(t - 1, 3) + 1.70158f * (float)Math.Pow(t - 1, 2);
            default: return t;
        }
    }
}

public static class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();

    internal static void Reset() { tweens.Clear(); }

    /// <summary>
    /// maxSimultaneousTweens is ignored and the tween list grows without any cap, whereas LeanTween
    /// sizes its tween pool from this call.
    /// </summary>
    public static void init(int maxSimultaneousTweens) { }

    static LTDescr Add(GameObject target, float time, Func<bool> alive, Func<Action<float>> begin)
    {
        LTDescr d = new LTDescr { target = target, time = time, alive = alive, begin = begin };
        tweens.Add(d);
        return d;
    }

    static Func<bool> Exists(UnityEngine.Object o) { return () => o != null; }

    static LTDescr Position(Transform t, Func<Vector3, Vector3> to, float time)
    {
        return Add(t.gameObject, time, Exists(t), () =>
        {
            Vector3 from = t.position, end = to(from);
            return r => t.position = from + (end - from) * r;
        });
    }

    static LTDescr Scaling(Transform t, Func<Vector3, Vector3> to, float time)
    {
        return Add(t.gameObject, time, Exists(t), () =>
        {
            Vector3 from = t.localScale, end = to(from);
            return r => t.localScale = from + (end - from) * r;
        });
    }

    static LTDescr Coloring(GameObject go, Func<Color, Color> to, float time)
    {
        Renderer rend = go.GetComponent<Renderer>();
        if (rend == null) return Add(go, time, Exists(go), () => r => { });
        return Add(go, time, Exists(rend), () =>
        {
            Color from = rend.material.color, end = to(from);
            return r => rend.material.color = from + (end - from) * r;
        });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) { return Position(go.transform, p => to, time); }
    public static LTDescr moveX(GameObject go, float to, float time) { return Position(go.transform, p => new Vector3(to, p.y, p.z), time); }
    public static LTDescr moveY(GameObject go, float to, float time) { return Position(go.transform, p => new Vector3(p.x, to, p.z), time); }
    public static LTDescr moveY(RectTransform rt, float to, float time) { return Position(rt, p => new Vector3(p.x, to, p.z), time); }

    public static LTDescr scale(GameObject go, Vector3 to, float time) { return Scaling(go.transform, s => to, time); }
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return Scaling(rt, s => to, time); }
    public static LTDescr scaleY(GameObject go, float to, float time) { return Scaling(go.transform, s => new Vector3(s.x, to, s.z), time); }

    public static LTDescr color(GameObject go, Color to, float time) { return Coloring(go, c => to, time); }
    public static LTDescr alpha(GameObject go, float to, float time) { return Coloring(go, c => new Color(c.r, c.g, c.b, to), time); }

    public static LTDescr alphaText(RectTransform rt, float to, float time)
    {
        Text text = rt.GetComponent<Text>();
        return Add(rt.gameObject, time, Exists(text), () =>
        {
            float from = text.color.a;
            return r => text.color = new Color(text.color.r, text.color.g, text.color.b, from + (to - from) * r);
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Add(group.gameObject, time, Exists(group), () =>
        {
            float from = group.alpha;
            return r => group.alpha = from + (to - from) * r;
        });
    }

    /// <summary>Stops every tween on the object; their onComplete is not called.</summary>
    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target == go); }

    /// <summary>Advances every tween by one frame, in the order they were started.</summary>
    public static void update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (!tweens.Contains(d)) continue;
            if (!d.alive())
            {
                tweens.Remove(d);
                continue;
            }
            if (!d.started)
            {
                d.started = true;
                d.apply = d.begin();
            }
            else d.passed += Time.deltaTime;
            float ratio = d.time <= 0 ? 1f : Math.Min(1f, d.passed / d.time);
            d.apply(d.Eased(ratio));
            if (ratio >= 1f)
            {
                tweens.Remove(d);
                if (d.onComplete != null) d.onComplete();
            }
        }
    }
}
