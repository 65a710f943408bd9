/*
 * Relays intro progress: AnimFinished raises onAnimationFinished if anyone subscribed. SyncSound
 * logs the sound controller's time and passes it an index that grows by one on each call.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class IntroAnimation : MonoBehaviour
{
    [SerializeField]
    public Animator animator;
    public System.Action onAnimationFinished;
    /// <summary>
    /// Starts at -1 so the first SyncSound call sends index 0.
    /// </summary>
    private int syncIndex = -1;
    [SerializeField]
    public IntroAnimSoundCntroller IntroAnimSoundCntroller;
    public void AnimFinished()
    {
        if(onAnimationFinished != null)
        {
            onAnimationFinished();
        }
    }

    public void SyncSound()
    {
        int time = IntroAnimSoundCntroller.GetSoundTime();
        Debug.Log("Time ==> " + time);
        syncIndex++;
        IntroAnimSoundCntroller.SyncSound(syncIndex);
    }
}
