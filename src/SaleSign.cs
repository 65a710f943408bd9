using System;
using UnityEngine;

/// <summary>
/// A sale sign that reports every time the ball passes through it.
/// </summary>
public class SaleSign : MonoBehaviour
{
    public Action<SaleSign> OnBallHit;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ball"))
        {
            OnBallHit?.Invoke(this);
        }
    }
}
