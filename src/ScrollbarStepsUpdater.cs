/*
 * At Start, sets the sibling Scrollbar's numberOfSteps to stepsAmount, which is 100 by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarStepsUpdater : MonoBehaviour
{
    [SerializeField]
    private int stepsAmount = 100;

    private void Start()
    {
        var scrollbar = GetComponent<Scrollbar>();
        scrollbar.numberOfSteps = stepsAmount;
    }
}
