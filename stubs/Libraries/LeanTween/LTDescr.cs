// Stands in for LeanTween's tween description: one running tween or delayed call, with the
// setters the game chains onto it.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject owner;
    internal bool finished;

    readonly float time;
    readonly Action begin;
    readonly Action<float> apply;

    float delay;
    float passed;
    bool started;
    LeanTweenType easeType = LeanTweenType.linear;
    AnimationCurve easeCurve;
    Action onComplete;
    bool destroyOnComplete;
    bool pingPong;
    bool reversed;
    int loops = 1;
    int legsDone;
    bool onCompleteOnRepeat;

    internal LTDescr(int uniqueId, GameObject owner, float time, Action begin, Action<float> apply)
    {
        this.uniqueId = uniqueId;
        this.owner = owner;
        this.time = time;
        this.begin = begin;
        this.apply = apply;
    }

    /// <summary>Identifies the tween for LeanTween.cancel.</summary>
    public int uniqueId { get; private set; }

    /// <summary>The GUI rectangle a GUI tween moves; these tweens have none.</summary>
    public LTRect ltRect { get { return null; } }

    public void cancel()
    {
        LeanTween.CancelById(uniqueId);
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        easeCurve = null;
        return this;
    }

    public LTDescr setEase(AnimationCurve easeCurve)
    {
        this.easeCurve = easeCurve;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>Destroys the tween's object when the tween ends.</summary>
    public LTDescr setDestroyOnComplete(bool destroyOnComplete)
    {
        this.destroyOnComplete = destroyOnComplete;
        return this;
    }

    /// <summary>Runs the tween back and forth, without end unless setRepeat limits it.</summary>
    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        loops = -1;
        return this;
    }

    /// <summary>Runs the tween the given number of times (each way counts once in ping-pong).</summary>
    public LTDescr setRepeat(int repeat)
    {
        loops = repeat;
        return this;
    }

    /// <summary>Whether the complete callback also runs at the end of each repeat.</summary>
    public LTDescr setOnCompleteOnRepeat(bool onCompleteOnRepeat)
    {
        this.onCompleteOnRepeat = onCompleteOnRepeat;
        return this;
    }

    internal void Step(float deltaTime)
    {
        // A tween whose object was destroyed ends quietly.
        if (!ReferenceEquals(owner, null) && owner == null)
        {
            finished = true;
            return;
        }

        if (delay > 0f)
        {
            delay -= deltaTime;
            if (delay > 0f) return;
            deltaTime = -delay;
            delay = 0f;
        }

        if (!started)
        {
            started = true;
            if (begin != null) begin();
        }

        passed += deltaTime;
        while (passed >= time)
        {
            Apply(1f);
            legsDone++;
            if (loops >= 0 && legsDone >= loops)
            {
                Finish();
                return;
            }
            if (onCompleteOnRepeat && onComplete != null) onComplete();
            if (finished || time <= 0f) return;
            passed -= time;
            if (pingPong) reversed = !reversed;
            // A leg that ended exactly on this frame already shows its end value.
            if (passed <= 0f) return;
        }
        Apply(passed / time);
    }

    void Apply(float ratio)
    {
        if (apply == null) return;
        float t = reversed ? 1f - ratio : ratio;
        apply(easeCurve != null ? easeCurve.Evaluate(t) : Ease(easeType, t));
    }

    void Finish()
    {
        finished = true;
        if (onComplete != null) onComplete();
        if (destroyOnComplete && owner != null) UnityEngine.Object.Destroy(owner);
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInOutSine:
                return (float)(0.5 - 0.5 * Math.Cos(Math.PI * t));
            case LeanTweenType.easeOutQuart:
                return 1f - (float)Math.Pow(1.0 - t, 4);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                // A decaying sine that overshoots the end and settles on it.
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
            default:
                return t;
        }
    }
}
