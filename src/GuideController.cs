using com.veldefen.input;
using UnityEngine;

/// <summary>
/// Tutorial hints for the first shot: the hold hint until the player completes a press, then the
/// aim hint until the ball is shot. A press or aim ending without a shot shows the hold hint again.
/// </summary>
public class GuideController : MonoBehaviour, IGuide
{
    [SerializeField]
    private GameObject holdHint;
    [SerializeField]
    private GameObject aimHint;
    [SerializeField]
    private TheBall ball;

    private bool pressCompleted;
    private bool done;

    private void Start()
    {
        ShowHint();
    }

    private void Update()
    {
        if (!done && ball.isMoving)
        {
            done = true;
            ShowHint();
        }
    }

    public void CompletePressDown()
    {
        pressCompleted = true;
        ShowHint();
    }

    /// <summary>
    /// Aiming waits for the hold hint to be completed.
    /// </summary>
    public bool IsShotBlocked()
    {
        return !done && !pressCompleted;
    }

    public void CancelTouch()
    {
        pressCompleted = false;
        ShowHint();
    }

    private void ShowHint()
    {
        holdHint.SetActive(!done && !pressCompleted);
        aimHint.SetActive(!done && pressCompleted);
    }
}
