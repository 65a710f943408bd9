using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A panel whose content fades out over unscaled time.
/// </summary>
public class FadePanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup content;
    [SerializeField] private float fadeTime = 0.3f;

    /// <summary>
    /// Alpha goes 1 to 0, is restored to 1 for the next showing, then onDone runs.
    /// </summary>
    public void FadeOutContent(Action onDone)
    {
        StartCoroutine(FadeOut(onDone));
    }

    private IEnumerator FadeOut(Action onDone)
    {
        for (var t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
        {
            content.alpha = 1 - t / fadeTime;
            yield return null;
        }
        content.alpha = 1;
        onDone?.Invoke();
    }
}
