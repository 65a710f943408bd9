/*
 * Fades a serialized UI Text between opaque white and half-transparent white and back, one second
 * each way, in a coroutine started once from Start. The loop repeats for as long as the GameObject
 * stays active in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlinkingAnyKeyText : MonoBehaviour
{
    Color fullColor = new Color(1f, 1f, 1f, 1f);
    Color transparentColor = new Color(1f, 1f, 1f, 0.5f);

    [SerializeField]
    Text text;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Blinking());
    }

    IEnumerator Blinking()
    {
        while(gameObject.activeInHierarchy)
        {
            float animTime = 1.0f;
            // Real time is used so the blink keeps running even when Time.timeScale is 0, for
            // example while a menu pauses the game.
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < animTime)
            {
                text.color = Color.Lerp(fullColor, transparentColor, (Time.realtimeSinceStartup - startTime) / animTime);
                yield return null;
            }
            // The last frame inside the loop stops just short of a fraction of 1, so the end color
            // is set here exactly.
            text.color = transparentColor;
            startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < animTime)
            {
                text.color = Color.Lerp(transparentColor, fullColor, (Time.realtimeSinceStartup - startTime) / animTime);
                yield return null;
            }
            text.color = fullColor;
            yield return null;
        }
    }
}
