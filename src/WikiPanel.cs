/*
 * A fading panel that opens the wiki on a given level's page and drives it from directional input.
 * ShowWIki activates the panel and runs InitWiki, which loads all pages and then snaps, refreshes
 * and updates the arrows. Holding a direction turns one page at once, again after 0.5 seconds, and
 * then every 0.1 seconds. Releasing after a repeat snaps to the next page in the held direction. A
 * language change while the panel is shown reloads the pages.
 */
using System;
using System.Collections;
using VeldeFen.GolfClubWasteland;
using UnityEngine;
using UnityEngine.UI;
public class WikiPanel : FadePanel
{
  [SerializeField] private Button             exitButt;
  [SerializeField] private WikiContentLoader wikiContent;
  private                  Vector2            directionInput;
  private int                selectCount;
  private float              timeToNextSelect;

  void Awake()
  {
    LocalizationManager.instance.onLanguageChange += ReloadText;
  }

  void OnDestroy()
  {
    LocalizationManager.instance.onLanguageChange -= ReloadText;
  }

  /// <summary>
  /// index is the level whose page to open on.
  /// </summary>
  public void ShowWIki(int index)
  {
    if (!gameObject.activeInHierarchy)
    {
      gameObject.SetActive(true);
    }
    
    StartCoroutine(InitWiki(index));
  }

  private IEnumerator InitWiki(int index)
  {
    AnayliticManager.ReportScreenVisit("wiki_panel");
    // Waits until every entry has loaded, then snaps to that level's page, overriding
    // Initialize's own snap.
    yield return StartCoroutine(wikiContent.Initialize());
    wikiContent.SnapToLevel(index);
    gameObject.SetActive(true);
    wikiContent.enabled = true;
    wikiContent.RefreshContent();
    wikiContent.UpdateButtons();
  }
  
  void OnEnable()
  {
    exitButt.interactable = true;
  }
  
  public void Close(Action onFinish)
  {
    FadeOutContent(() =>
    {
      gameObject.SetActive(false); 
      onFinish?.Invoke();
    });
    wikiContent.enabled = false;
    exitButt.interactable = false;
    InGameGui.instance.EnableFullScreenScroll();
  }

  public void Close()
  {
    Close(null);
  }

  public void ReloadText()
  {
    if (gameObject.activeInHierarchy)
    {
      // Initialize releases the old pages and rebuilds them in the new language. Unlike InitWiki,
      // this does not snap to a chosen level, so it ends on the page chosen by CreateEntries' own
      // snap.
      StartCoroutine(wikiContent.Initialize());
    }
  }

  public void Select(Vector2 direction)
  {
    directionInput = direction;
        
    // Only the first press acts at once; later calls while the direction is held just update it,
    // and Update performs the repeats.
    if (selectCount == 0)
    {
      wikiContent.Select(direction);
      selectCount++;
      timeToNextSelect = 0.5f;
    }
  }
    
  public void SelectCancel()
  {
    // A selectCount above 1 means at least one repeat has run, so the release settles on a page
    // with Stop; a single tap leaves the arrow's own snap as it is.
    if (selectCount > 1)
    {
      wikiContent.Stop(directionInput.x > 0);
    }

    selectCount = 0;
  }
  
  void Update()
  {
    if (selectCount > 0)
    {
      // Unscaled time keeps the repeat timer running even when Time.timeScale is 0.
      timeToNextSelect -= Time.unscaledDeltaTime;

      if (timeToNextSelect < 0f)
      {
        wikiContent.Select(directionInput);
        timeToNextSelect = 0.1f;
        selectCount++;
      }
    }
  }
}
