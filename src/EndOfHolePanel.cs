/*
 * Controls an end-of-hole panel. ShowEndOfHolePanel writes the score, sets whether the previous
 * and next buttons respond, stores three callbacks and activates the panel. OnNext, OnPrev and
 * OnReplay each run the matching stored callback, and do nothing if it is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndOfHolePanel : MonoBehaviour
{
    /*
     * UI PANEL THAT SHOWS UP AFTER RESET OF LEVEL OR FINISH OF ONE
     */

    [SerializeField]
    private Button previos;
    [SerializeField]
    private Button next;
    [SerializeField]
    private Button replay;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text message;

    Action nextCallback;
    Action prevCallback;
    Action replayCallback;

    public void ShowEndOfHolePanel(bool nextEnabled, bool prevEnabled, int strikes, int handicap,
        Action nextCallback, Action prevCallback, Action replayCallback)
    {
        // For example, 3 strikes against a handicap of 4 shows "YOU SCORED 3/4".
        score.text = "YOU SCORED " + strikes.ToString() + "/" + handicap.ToString();

        previos.interactable = prevEnabled;
        next.interactable = nextEnabled;
        // Each call replaces all three callbacks. Passing null for one makes its button handler a
        // no-op.
        this.nextCallback = nextCallback;
        this.prevCallback = prevCallback;
        this.replayCallback = replayCallback;
        gameObject.SetActive(true);
    }

    public void OnNext()
    {
        if (nextCallback != null)
        {
            nextCallback();
        }
    }

    public void OnPrev()
    {
        if (prevCallback != null)
        {
            prevCallback();
        }
    }

    public void OnReplay()
    {
        if (replayCallback != null)
        {
            replayCallback();
        }
    }
}
