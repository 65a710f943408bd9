using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// Maps each platform target to the prefab holding its ISocialPlatform component.
/// </summary>
public class SocialPlatforms : ScriptableObject
{
    [System.Serializable]
    public class Platform
    {
        public SocialPlatformTarget target;
        public AssetReference platformPrefab;
    }

    [SerializeField]
    private List<Platform> platforms = new List<Platform>();

    /// <summary>
    /// Null when no entry has that target.
    /// </summary>
    public Platform GetPlatform(SocialPlatformTarget target)
    {
        return platforms.Find(p => p.target == target);
    }
}
