using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays the logo's intro sound and keeps it in step with the logo animation: the n-th sync event
/// of the animation moves the sound to the n-th sync point of its timeline.
/// </summary>
public class IntroAnimSoundCntroller : MonoBehaviour
{
    /// <summary>
    /// A sound off by at most this many milliseconds is left alone, so small drifts never skip.
    /// </summary>
    private const int SYNC_TOLERANCE_MS = 50;

    [SerializeField, EventRef]
    private string introSound;
    [Tooltip("Timeline positions in ms, one per sync event of the logo animation.")]
    [SerializeField]
    private int[] syncPoints;

    private EventInstance instance;
    private bool started;

    public int GetSoundTime()
    {
        StartIfNeeded();
        instance.getTimelinePosition(out int position);
        return position;
    }

    public void SyncSound(int index)
    {
        if (Mathf.Abs(GetSoundTime() - syncPoints[index]) > SYNC_TOLERANCE_MS)
        {
            instance.setTimelinePosition(syncPoints[index]);
        }
    }

    /// <summary>
    /// The sound starts with the first query; it is released at once, so FMOD frees it when it ends.
    /// </summary>
    private void StartIfNeeded()
    {
        if (started)
        {
            return;
        }
        started = true;
        instance = RuntimeManager.CreateInstance(introSound);
        instance.start();
        instance.release();
    }
}
