// Stands in for LeanTween, the tween library the game uses for its timers (delayedCall) and its
// UI and camera animations. A small tween engine written from the game's calls: tweens advance
// once a frame from a hidden MonoBehaviour that the engine stand-in's frame loop updates.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;
    static LeanTweenRunner runner;

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return delayedCall(null, delayTime, callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        var d = Add(gameObject, delayTime, null, null);
        d.setOnComplete(callback);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, null, t => callOnUpdate(from + (to - from) * t));
    }

    public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
    {
        // The callback's second argument is always null in this stub, whereas LeanTween passes the
        // object given to the tween with setOnUpdateParam.
        return Add(gameObject, time, null, t => callOnUpdate(from + (to - from) * t, null));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = tr.position, t => tr.position = Lerp(from, to, t));
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector2 from = Vector2.zero;
        return Add(rectTransform.gameObject, time, () => from = rectTransform.anchoredPosition,
            t => rectTransform.anchoredPosition = new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t)));
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = tr.position.x, t =>
        {
            Vector3 p = tr.position;
            tr.position = new Vector3(Lerp(from, to, t), p.y, p.z);
        });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = tr.localPosition, t => tr.localPosition = Lerp(from, to, t));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 0, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 1, to, time);
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 2, to, time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = tr.localScale, t => tr.localScale = Lerp(from, to, t));
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    /// <summary>Turns a RectTransform about its Z axis to the given angle in degrees.</summary>
    public static LTDescr rotate(RectTransform rectTransform, float to, float time)
    {
        return RotateLocalAxis(rectTransform.gameObject, 2, to, time);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        return RotateLocalAxis(gameObject, 1, to, time);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return RotateLocalAxis(gameObject, 2, to, time);
    }

    /// <summary>Cancels every tween and delayed call that belongs to the object.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null)) return;
        foreach (var d in tweens)
        {
            if (ReferenceEquals(d.owner, gameObject)) d.finished = true;
        }
        tweens.RemoveAll(d => d.finished);
    }

    public static void cancel(GameObject gameObject, int uniqueId)
    {
        // This stub ignores the object and cancels any tween with the id, while LeanTween cancels
        // it only when the tween with that id belongs to that object.
        CancelById(uniqueId);
    }

    public static void cancel(LTRect ltRect, int uniqueId)
    {
        CancelById(uniqueId);
    }

    /// <summary>True while a tween or delayed call that belongs to the object is pending.</summary>
    public static bool isTweening(GameObject gameObject)
    {
        return tweens.Exists(d => !d.finished && ReferenceEquals(d.owner, gameObject));
    }

    internal static void CancelById(int uniqueId)
    {
        foreach (var d in tweens)
        {
            if (d.uniqueId == uniqueId) d.finished = true;
        }
        tweens.RemoveAll(d => d.finished);
    }

    /// <summary>Advances every tween by one frame. Tweens added during the frame start with the next one.</summary>
    internal static void Update(float deltaTime)
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.finished) continue;
            try
            {
                d.Step(deltaTime);
            }
            catch (Exception e)
            {
                d.finished = true;
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(d => d.finished);
    }

    static LTDescr Add(GameObject owner, float time, Action begin, Action<float> apply)
    {
        EnsureRunner();
        var d = new LTDescr(++lastId, owner, time, begin, apply);
        tweens.Add(d);
        return d;
    }

    static void EnsureRunner()
    {
        if (runner != null) return;
        var go = new GameObject("LeanTween");
        UnityEngine.Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<LeanTweenRunner>();
    }

    static LTDescr MoveLocalAxis(GameObject gameObject, int axis, float to, float time)
    {
        Transform tr = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = Axis(tr.localPosition, axis),
            t => tr.localPosition = WithAxis(tr.localPosition, axis, Lerp(from, to, t)));
    }

    static LTDescr RotateLocalAxis(GameObject gameObject, int axis, float to, float time)
    {
        Transform tr = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () =>
        {
            // Starts from the angle nearest the target, so a dial at 310 degrees turning to -60
            // goes through -50 rather than spinning a whole turn.
            from = Axis(tr.localEulerAngles, axis);
            while (from - to > 180f) from -= 360f;
            while (to - from > 180f) from += 360f;
        }, t => tr.localEulerAngles = WithAxis(tr.localEulerAngles, axis, Lerp(from, to, t)));
    }

    static float Axis(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    static Vector3 WithAxis(Vector3 v, int axis, float value)
    {
        return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
    }

    static float Lerp(float from, float to, float t)
    {
        return from + (to - from) * t;
    }

    static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
    }
}

/// <summary>The hidden object whose Update drives every tween.</summary>
internal sealed class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
