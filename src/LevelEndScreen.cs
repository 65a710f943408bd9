using System;
using UnityEngine;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// Challenge result through EndOfHolePanel: next goes on, previous loads the level before, replay
/// restarts this one.
/// </summary>
public class LevelEndScreen : MonoBehaviour
{
    public static event Action<bool> LevelEndShow;

    [SerializeField] private EndOfHolePanel endOfHolePanel;
    /// <summary>
    /// The panel's previous, replay and next buttons, in that order, for key and pad focus.
    /// </summary>
    [SerializeField] private Button[] buttons;

    private int selected;
    private bool prevEnabled;

    public void Show(int strokes, Action next)
    {
        var index = GameManager.instance.GetCurrentLevelIndex();
        prevEnabled = index > 0;
        gameObject.SetActive(true);
        endOfHolePanel.ShowEndOfHolePanel(true, prevEnabled, strokes, GameManager.instance.GetCurrentLevel().Par,
            () => Close(next),
            () => Close(() => InGameGui.instance.GoToLevel(index - 1)),
            () => Close(() => FindObjectOfType<SceneController>().ResetLevelFast()));
        selected = 2;
        buttons[selected].Select();
        LevelEndShow?.Invoke(true);
    }

    private void Close(Action then)
    {
        endOfHolePanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
        LevelEndShow?.Invoke(false);
        then();
    }

    /// <summary>
    /// Left and right move between previous, replay and next.
    /// </summary>
    public void Select(Vector2 direction)
    {
        if (direction.x != 0)
        {
            selected = Mathf.Clamp(selected + (int)Mathf.Sign(direction.x), prevEnabled ? 0 : 1, 2);
            buttons[selected].Select();
        }
    }

    public void Confirm()
    {
        buttons[selected].onClick.Invoke();
    }
}
