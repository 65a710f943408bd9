/*
 * Plays the station event from Start. SignalLost pauses the station and starts a new static event
 * over it, and SignalEstablished stops that static and resumes the station. SignalEstablished
 * works on the instance that SignalLost created, so the two are called in that order.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The radio station playing behind the game; on some levels its signal drops to static.
/// </summary>
public class Radio : MonoBehaviour
{
    private const string STATION = "event:/Radio/Station";
    private const string STATIC = "event:/Radio/Static";

    public static Radio instance;

    private EventInstance station;
    private EventInstance noise;

    public bool ConnectionLost { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        station = RuntimeManager.CreateInstance(STATION);
        station.start();
    }

    public void SignalLost()
    {
        ConnectionLost = true;
        station.setPaused(true);
        noise = RuntimeManager.CreateInstance(STATIC);
        noise.start();
    }

    public void SignalEstablished()
    {
        ConnectionLost = false;
        // Stopping with fade-out and then releasing lets FMOD free the static instance once its
        // fade ends.
        noise.stop(STOP_MODE.ALLOWFADEOUT);
        noise.release();
        station.setPaused(false);
    }

    public void StopRadio()
    {
        noise.stop(STOP_MODE.IMMEDIATE);
        station.stop(STOP_MODE.ALLOWFADEOUT);
        station.release();
    }
}
