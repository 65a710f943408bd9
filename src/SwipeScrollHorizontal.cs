using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal pager: elements sit side by side at the page width under this RectTransform, and the
/// page shown is moved to x 0. Snaps are instant.
/// </summary>
public abstract class SwipeScrollHorizontal : MonoBehaviour
{
    /// <summary>
    /// Areas where a touch does not start a swipe.
    /// </summary>
    protected RectTransform[] buttonRects;

    private readonly List<ScrollListElement> elements = new List<ScrollListElement>();
    private float scroll;

    public event Action SnapIsDone;

    protected RectTransform rectTransform => (RectTransform)transform;

    /// <summary>
    /// Blocks swipes while an arrow snap runs.
    /// </summary>
    protected bool ForceScrollBlocked { get; set; }

    /// <summary>
    /// Whether pages fill the pager and snaps settle on one page; this pager lays out only such
    /// pages.
    /// </summary>
    protected abstract bool IsFullscreenAndSnap();

    private float PageWidth => rectTransform.sizeDelta.x;

    protected void ResetElements()
    {
        foreach (var element in elements)
        {
            if (element != null)
            {
                Destroy(element.gameObject);
            }
        }
        elements.Clear();
        scroll = 0;
    }

    protected void AddElements(ScrollListElement element)
    {
        element.transform.SetParent(transform);
        elements.Add(element);
        Layout();
    }

    /// <summary>
    /// Only the page shown stays active, as the viewport mask would hide the others.
    /// </summary>
    private void Layout()
    {
        var shown = CalculateNearestToMiddle();
        for (var i = 0; i < elements.Count; i++)
        {
            ((RectTransform)elements[i].transform).anchoredPosition = new Vector2(i * PageWidth - scroll, 0);
            elements[i].gameObject.SetActive(i == shown);
        }
    }

    protected int CalculateNearestToMiddle()
    {
        return Mathf.Clamp(Mathf.RoundToInt(scroll / PageWidth), 0, Mathf.Max(0, elements.Count - 1));
    }

    public void SnapToElementInstant(int index)
    {
        scroll = Mathf.Clamp(index, 0, Mathf.Max(0, elements.Count - 1)) * PageWidth;
        Layout();
        SnapIsDone?.Invoke();
    }

    protected void SnapToElement(int index, Action onDone)
    {
        SnapToElementInstant(index);
        onDone?.Invoke();
    }

    protected void SnapLeftInstant(Action onDone)
    {
        SnapToElement(CalculateNearestToMiddle() - 1, onDone);
    }

    protected void SnapRightInstant(Action onDone)
    {
        SnapToElement(CalculateNearestToMiddle() + 1, onDone);
    }
}
