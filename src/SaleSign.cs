using System;
using UnityEngine;

/// <summary>
/// A sale sign that reports every hit of the ball, whether it bumps into it or passes through it.
/// </summary>
public class SaleSign : MonoBehaviour
{
    public Action<SaleSign> OnBallHit;

    private void OnCollisionEnter2D(Collision2D other)
    {
        Hit(other.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Hit(other.gameObject);
    }

    private void Hit(GameObject other)
    {
        if (other.CompareTag("Ball"))
        {
            OnBallHit?.Invoke(this);
        }
    }
}
