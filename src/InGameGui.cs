using System;
using System.Collections;
using com.veldefen.input;
using UnityEngine;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// The menu canvas: title layer, mode choice, level splash, HUD, notifications, fades, pause menu
/// with the wiki, and the level end screen. Menu input goes to whichever of these is open.
/// </summary>
public class InGameGui : MonoBehaviour, IMenuInput
{
    public static InGameGui instance;
    /// <summary>
    /// True when the pause menu opens, false when it closes.
    /// </summary>
    public static event Action<bool> MenuSwitch;

    [SerializeField] private PressAnyKeyToContinue pressAnyKey;
    [SerializeField] private ChooseGameModePanel gameModePanel;
    [SerializeField] private StorySplashScreen storySplash;
    [SerializeField] private LevelEndScreen levelEndScreen;
    [SerializeField] private WikiPanel wikiPanel;
    /// <summary>
    /// The title layer seen while the camera is up at the menu.
    /// </summary>
    [SerializeField] private RectTransform menuRoot;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button restartButton;
    [SerializeField] private Button wikiButton;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text notificationText;
    [SerializeField] private CanvasGroup blackScreen;
    [SerializeField] private Animator splashEffect;

    private Button[] pauseButtons;
    private int selected;
    private bool wikiShown;
    private int strokes;
    private Coroutine notification;

    public bool IsInMenu => pauseMenu.activeSelf;
    public bool IsPauseAvailable { get; private set; }

    void Awake()
    {
        instance = this;
        pauseButtons = new[] { resumeButton, restartButton, wikiButton };
        resumeButton.onClick.AddListener(HideMenu);
        restartButton.onClick.AddListener(() => Restart(false));
        wikiButton.onClick.AddListener(OpenWiki);
        // No pause from the hole until the next level or a reset gives it back.
        SceneController.BallInHole += DisablePause;
    }

    void OnDestroy()
    {
        SceneController.BallInHole -= DisablePause;
    }

    void Start()
    {
        pressAnyKey.pressAnyKeyCallback = gameModePanel.Show;
    }

    public void ShowMenu()
    {
        pauseMenu.SetActive(true);
        SelectPauseButton(0);
        MenuSwitch?.Invoke(true);
    }

    private void HideMenu()
    {
        pauseMenu.SetActive(false);
        MenuSwitch?.Invoke(false);
    }

    private void SelectPauseButton(int index)
    {
        selected = Mathf.Clamp(index, 0, pauseButtons.Length - 1);
        pauseButtons[selected].Select();
    }

    private void Restart(bool fast)
    {
        HideMenu();
        var sceneController = FindObjectOfType<SceneController>();
        if (fast)
        {
            sceneController.ResetLevelFast();
        }
        else
        {
            sceneController.ResetLevelFromUI();
        }
    }

    private void OpenWiki()
    {
        wikiShown = true;
        wikiPanel.ShowWIki(GameManager.instance.GetCurrentLevelIndex());
    }

    /// <summary>
    /// The wiki has closed: input goes back to the pause menu.
    /// </summary>
    public void EnableFullScreenScroll()
    {
        wikiShown = false;
        SelectPauseButton(selected);
    }

    public void Confirm()
    {
        if (wikiShown)
        {
            wikiPanel.Close();
        }
        else if (IsInMenu)
        {
            pauseButtons[selected].onClick.Invoke();
        }
        else if (gameModePanel.gameObject.activeSelf)
        {
            gameModePanel.Confirm();
        }
        else if (levelEndScreen.gameObject.activeSelf)
        {
            levelEndScreen.Confirm();
        }
    }

    public void Select(Vector2 direction)
    {
        if (wikiShown)
        {
            wikiPanel.Select(direction);
        }
        else if (IsInMenu)
        {
            if (direction.y != 0)
            {
                SelectPauseButton(selected - (int)Mathf.Sign(direction.y));
            }
        }
        else if (gameModePanel.gameObject.activeSelf)
        {
            gameModePanel.Select(direction);
        }
        else if (levelEndScreen.gameObject.activeSelf)
        {
            levelEndScreen.Select(direction);
        }
    }

    public void SelectCancel()
    {
        if (wikiShown)
        {
            wikiPanel.SelectCancel();
        }
    }

    /// <summary>
    /// In the wiki it turns one page; in the pause menu it is the fast restart.
    /// </summary>
    public void SecondarySelect(int direction)
    {
        if (direction == 0)
        {
            return;
        }
        if (wikiShown)
        {
            wikiPanel.Select(new Vector2(direction, 0));
            wikiPanel.SelectCancel();
        }
        else if (IsInMenu)
        {
            Restart(true);
        }
    }

    public void Cancel()
    {
        if (wikiShown)
        {
            wikiPanel.Close();
        }
        else if (IsInMenu)
        {
            HideMenu();
        }
    }

    public void DisablePause()
    {
        IsPauseAvailable = false;
    }

    public void EnablePause()
    {
        IsPauseAvailable = true;
    }

    public void UpdateScore(int strokes)
    {
        this.strokes = strokes;
        scoreText.text = LocalizationManager.instance.GetLocalizedValue("StrokesLabel") + " " + strokes;
    }

    public void ShowIngameScore()
    {
        scoreText.gameObject.SetActive(true);
    }

    public void HideIngameScore()
    {
        scoreText.gameObject.SetActive(false);
    }

    public void ShowNotification(string text, float seconds)
    {
        if (notification != null)
        {
            StopCoroutine(notification);
        }
        notification = StartCoroutine(Notify(text, seconds));
    }

    private IEnumerator Notify(string text, float seconds)
    {
        notificationText.text = text;
        notificationText.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(seconds);
        notificationText.gameObject.SetActive(false);
    }

    public IEnumerator FadeToBlack(float time)
    {
        return Fade(1, time);
    }

    public IEnumerator FadeOutFromBlack(float time)
    {
        return Fade(0, time);
    }

    private IEnumerator Fade(float to, float time)
    {
        var from = blackScreen.alpha;
        blackScreen.blocksRaycasts = true;
        for (var t = 0f; t < time; t += Time.unscaledDeltaTime)
        {
            blackScreen.alpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        blackScreen.alpha = to;
        blackScreen.blocksRaycasts = to > 0;
    }

    /// <summary>
    /// The splash effect on the screen point of position, where the ball came back after a hazard.
    /// </summary>
    public void PlaySplashReverseDouble(Vector3 position)
    {
        splashEffect.transform.position = Camera.main.WorldToScreenPoint(position);
        splashEffect.gameObject.SetActive(true);
        splashEffect.Play("SplashReverseDouble");
    }

    public void ShowLevelEndScreen(Action next)
    {
        // SceneController.InHole asks for this screen before it passes the holing stroke to UpdateScore.
        StartCoroutine(ShowLevelEndScreenNextFrame(next));
    }

    private IEnumerator ShowLevelEndScreenNextFrame(Action next)
    {
        yield return null;
        levelEndScreen.Show(strokes, next);
    }

    /// <summary>
    /// Every caller asks for the level's own title, light text and the splash shown, which is all
    /// the splash does.
    /// </summary>
    public void SetUpStorySplash(bool instant, int levelIndex, string title, ColorConsts.MenuColor color, bool show)
    {
        storySplash.SetUp(instant, levelIndex);
    }

    /// <summary>
    /// 1 puts the title layer in place, 0 a screen height above it (and off).
    /// </summary>
    public void OnCameraMenu(float offset)
    {
        menuRoot.gameObject.SetActive(offset > 0);
        menuRoot.anchoredPosition = new Vector2(0, (1 - offset) * Screen.height / CanvasScalerScript.scaleFactor);
    }

    public void MoveSplashScreen(float offset)
    {
        storySplash.Move(offset);
    }

    /// <summary>
    /// The camera's offset runs 1 to 0 over a switch; going up the menu and splash come in, as in
    /// SceneController, going down they leave.
    /// </summary>
    private void MoveUpWithCamera(float offset)
    {
        OnCameraMenu(1 - offset);
        MoveSplashScreen(offset);
    }

    private void MoveDownWithCamera(float offset)
    {
        OnCameraMenu(offset);
        MoveSplashScreen(1 - offset);
    }

    public void LoadNextLevel()
    {
        LoadLevel(GameManager.instance.GetCurrentLevelIndex() + 1);
    }

    /// <summary>
    /// Past the last playable level the game goes back to the mode choice.
    /// </summary>
    public void LoadLevel(int index)
    {
        if (index > GameManager.instance.GetLastPlayableLevelIndex())
        {
            StartCoroutine(BackToMenu());
        }
        else
        {
            GameManager.instance.LoadLevel(index, OnLevelLoaded);
        }
    }

    private IEnumerator BackToMenu()
    {
        yield return GameManager.UnloadCurrentSceneAsync();
        yield return new WaitForSecondsRealtime(2f);
        storySplash.Show(false);
        gameModePanel.Show();
    }

    /// <summary>
    /// From a level: the camera goes up to the menu with that level's title, then it loads.
    /// </summary>
    public void GoToLevel(int index)
    {
        HideIngameScore();
        SetUpStorySplash(false, index, null, ColorConsts.MenuColor.light, true);
        FindObjectOfType<CameraController>().MenuSwitchCamera(MoveUpWithCamera, () => LoadLevel(index));
    }

    private void OnLevelLoaded()
    {
        // No shot or aim while the camera pans down; the finished callback turns input on.
        var input = FindObjectOfType<InputManager>();
        input.DisableInput();
        FindObjectOfType<SceneController>().StartLevel(MoveDownWithCamera, () =>
        {
            storySplash.Show(false);
            OnCameraMenu(0);
            ShowIngameScore();
        }, () =>
        {
            input.EnableInput();
            input.InputEnabledHUD(true);
            EnablePause();
        });
    }
}
