using UnityEngine;

/// <summary>
/// One page of a SwipeScrollHorizontal; its object needs a RectTransform.
/// </summary>
public abstract class ScrollListElement : MonoBehaviour
{
    public abstract void Clicked();

    public void SetSize(Vector2 size)
    {
        ((RectTransform)transform).sizeDelta = size;
    }
}
