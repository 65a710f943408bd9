/*
 * Plays a chosen clip inside a CanvasGroup that fades in and out, and reports the end of the clip
 * through OnEndVideo. Play selects the clip by name and activates the object. It fades the group
 * in, then starts video playback; audio starts one frame after the player's started event. Update
 * raises OnEndVideo once, about ten frames before the last frame. By default that handler fades
 * the group out and deactivates the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(VideoPlayer))]
public class VideoPlayerUtility : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;

    [SerializeField] private AudioSource audioSource;

    [SerializeField] private CanvasGroup canvasGroup;

    [SerializeField] private VideoClip[] videoClips;
    [SerializeField] private float fadeTime = 1f;

    /// <summary>
    /// DisableVideoPlayer is added in Awake, so every OnEndVideo call starts a fade-out that ends
    /// by deactivating the GameObject.
    /// </summary>
    public Action OnEndVideo;
    [SerializeField] private string videoName;
    /// <summary>
    /// _hasEndedVideo makes Update raise OnEndVideo only once per Play; Play resets it to false.
    /// </summary>
    bool _hasEndedVideo = false;

    private void Awake()
    {
        videoPlayer.Prepare();
        OnEndVideo += DisableVideoPlayer;
    }

    private void OnDestroy()
    {
        OnEndVideo -= DisableVideoPlayer;
    }

    public void Update()
    {
        if (!videoPlayer.isPrepared) return;

        // The end is reported ten frames early. For example, with frameCount 300 it fires once
        // frame reaches 290.
        if (videoPlayer.frame >= ((long)videoPlayer.frameCount - 10))
        {
            if (_hasEndedVideo)
                return;
            _hasEndedVideo = true;
            OnEndVideo?.Invoke();
        }
    }

    void LoadVideo(string videoName, string format)
    {
        // The loop does not stop at a match, so the last clip with that name wins. If no name
        // matches, the previous clip stays assigned.
        foreach (var clip in videoClips)
        {
            if (clip.name == videoName)
            {
                videoPlayer.source = VideoSource.VideoClip;
                videoPlayer.clip = clip;
            }
        }
    }

    public void Play(string videoName, string format)
    {
        _hasEndedVideo = false;
        try
        {
            LoadVideo(videoName, format);
            // Playback waits until the fade-in finishes. Any exception thrown here marks the video
            // as ended and hides the object.
            EnableVideoPlayer(() =>
            {
                videoPlayer.Play();
                videoPlayer.started += PlayAudio;
            });
        }
        catch (Exception e)
        {
            VelnoTro.Log("Failed to load Video: " + e);
            _hasEndedVideo = true;
            gameObject.SetActive(false);
        }
    }

    private void EnableVideoPlayer(Action onCompleted)
    {
        gameObject.SetActive(true);
        // Play followed at once by Pause gets the player started on the clip while it stays still
        // during the fade-in.
        videoPlayer.Play();
        videoPlayer.Pause();
        StartCoroutine(FadeCanvasGroup(0, 1, fadeTime, () => { onCompleted?.Invoke(); }));
    }

    private void DisableVideoPlayer()
    {
        StartCoroutine(FadeCanvasGroup(1, 0, fadeTime, () => { gameObject.SetActive(false); }));
    }

    public void PlayAudio(VideoPlayer vp)
    {
        StartCoroutine(Wait(() => { PlayAudio(); }));
    }

    private IEnumerator Wait(Action onCompleted)
    {
        yield return new WaitForEndOfFrame();
        onCompleted?.Invoke();
    }

    /// <summary>
    /// Alpha is lerped each frame from initValue toward endValue over time seconds, then set
    /// exactly to endValue before the callback runs. If time is zero or less, it jumps straight to
    /// endValue.
    /// </summary>
    private IEnumerator FadeCanvasGroup(float initValue, float endValue, float time, Action onCompleted)
    {
        canvasGroup.alpha = initValue;
        var elapsedTime = 0f;
        while (elapsedTime < time)
        {
            canvasGroup.alpha = Mathf.Lerp(initValue, endValue, elapsedTime / time);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        canvasGroup.alpha = endValue;
        onCompleted?.Invoke();
    }

    public bool isPlaying()
    {
        return videoPlayer.isPlaying;
    }

    public bool CheckVideoState()
    {
        return _hasEndedVideo;
    }

    /// <summary>
    /// PlayAudio removes itself from started, so audio is triggered only on the first start after
    /// each Play.
    /// </summary>
    void PlayAudio()
    {
        audioSource.Play();
        videoPlayer.started -= PlayAudio;
    }

    public void ForceEndVideo()
    {
        _hasEndedVideo = true;
        videoPlayer.Stop();
        OnEndVideo?.Invoke();
        DisableVideoPlayer();
    }
    
    #region UnityEditor

    /// <summary>
    /// Called by the editor when the component is reset, to fill the two serialized references from
    /// sibling components.
    /// </summary>
    private void Reset()
    {
        var vp = GetComponent<VideoPlayer>();
        if (vp != null) videoPlayer = vp;
        var audioSource = GetComponent<AudioSource>();
        if (audioSource != null) this.audioSource = audioSource;
    }

    #endregion
}
