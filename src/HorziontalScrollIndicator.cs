using UnityEngine;

/// <summary>
/// The page dots under a horizontal pager.
/// </summary>
public class HorziontalScrollIndicator : MonoBehaviour
{
}
