// Replacement for the NGUI tweens the scripts start: alpha, position and scale over time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Moves a value from its start to its target over the duration, then runs onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public float duration = 1f;
    private float elapsed;

    protected abstract void Sample(float factor);

    protected void Restart(float seconds)
    {
        duration = seconds;
        elapsed = 0f;
        enabled = true;
        if (seconds <= 0f)
        {
            Sample(1f);
            enabled = false;
        }
    }

    void Update()
    {
        // This stub advances by Time.deltaTime, so tweens follow the time scale; NGUI's tweens
        // ignore the time scale by default.
        elapsed += Time.deltaTime;
        // This stub only plays the tween once, on a straight line, unlike NGUI, whose tweens can
        // also loop, ping-pong or ease.
        float factor = Mathf.Clamp01(elapsed / duration);
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected static T Get<T>(GameObject go) where T : UITweener
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

/// <summary>Fades the object's widget.</summary>
public class TweenAlpha : UITweener
{
    public float from;
    public float to = 1f;
    private float value = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Get<TweenAlpha>(go);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.alpha : tween.value;
        tween.to = alpha;
        tween.Restart(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = value;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Get<TweenPosition>(go);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Get<TweenScale>(go);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Restart(duration);
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
