using UnityEngine;

/// <summary>
/// A level object that SceneController puts back to its starting state when the level restarts.
/// </summary>
public abstract class ResetableGameObject : MonoBehaviour
{
    public abstract void ResetState();
}
