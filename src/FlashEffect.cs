/*
 * On Awake, waits flashTime seconds, then fades the CanvasGroup alpha from 1 to 0 over fadeTime
 * and destroys the object when done.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class FlashEffect : MonoBehaviour
{
    public float flashTime = 1;
    public float fadeTime = 0.3f;
    private void Awake()
    {
        Flash();
    }
    void Flash()
    {
        var cg = GetComponent<CanvasGroup>();
        LeanTween.delayedCall(flashTime, () =>
        {
            LeanTween.value(gameObject, (f) => cg.alpha = f, 1, 0f, fadeTime).setDestroyOnComplete(true);
        });
    }
}
