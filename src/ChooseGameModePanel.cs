using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// Story, challenge (smart balls) or iron: saves the mode and starts at the first unfinished level.
/// </summary>
public class ChooseGameModePanel : MonoBehaviour
{
    public static event Action<bool> GameModeShow;

    [SerializeField] private Button storyButton;
    [SerializeField] private Button challengeButton;
    [SerializeField] private Button ironButton;

    private Button[] buttons;
    private int selected;

    void Awake()
    {
        buttons = new[] { storyButton, challengeButton, ironButton };
        storyButton.onClick.AddListener(() => Choose(false, false));
        challengeButton.onClick.AddListener(() => Choose(true, false));
        ironButton.onClick.AddListener(() => Choose(true, true));
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // A level's InputManager switches the maps of the first PlayerInput it finds, the menu's
        // included; with the level gone, the menu's own UI map takes input again.
        var playerInput = FindObjectOfType<PlayerInput>();
        playerInput.currentActionMap = playerInput.actions.FindActionMap("UI");
        selected = 0;
        storyButton.Select();
        AnayliticManager.ReportScreenVisit("game_mode");
        GameModeShow?.Invoke(true);
    }

    /// <summary>
    /// Up and down move through the modes.
    /// </summary>
    public void Select(Vector2 direction)
    {
        if (direction.y != 0)
        {
            selected = Mathf.Clamp(selected - (int)Mathf.Sign(direction.y), 0, 2);
            buttons[selected].Select();
        }
    }

    public void Confirm()
    {
        buttons[selected].onClick.Invoke();
    }

    private void Choose(bool smartBalls, bool ironMode)
    {
        GamePrefManager.SetGameMode(smartBalls, ironMode);
        gameObject.SetActive(false);
        GameModeShow?.Invoke(false);

        var first = 0;
        while (first < GameManager.instance.GetLastPlayableLevelIndex() && GameManager.instance.GetBestLevelScore(GameManager.Levels[first].FileName) > 0)
        {
            first++;
        }
        InGameGui.instance.SetUpStorySplash(true, first, null, ColorConsts.MenuColor.light, true);
        InGameGui.instance.LoadLevel(first);
    }
}
