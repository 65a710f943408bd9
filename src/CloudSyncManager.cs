using System;
using UnityEngine;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// Cloud saves are an outside service; a sync only logs what would be sent.
/// </summary>
public class CloudSyncManager : MonoBehaviour
{
    public static CloudSyncManager instance;

    public event Action onCloudSyncedChange;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Pushes every level's saved best score.
    /// </summary>
    public void SetAllLevelsToCloud()
    {
        foreach (var level in GameManager.Levels)
        {
            Debug.Log($"[Cloud] {level.FileName} = {GamePrefManager.GetSceneScore(level.FileName)}");
        }
        onCloudSyncedChange?.Invoke();
    }
}
