/*
 * Builds a full-screen, horizontally swiped wiki with one page for each level that has wiki text,
 * up to the furthest unlocked level. Initialize resets the scroll elements and lists, finds the
 * last level to show, activates the panel hierarchy and runs CreateEntries. CreateEntries loads
 * each page prefab through Addressables, one after another. Each loaded page is initialized, sized
 * to the screen and added, and its level index goes into pageLevels. The load handles are kept so
 * that OnDisable can release the instances. Arrow clicks, directional selection and snapping all
 * end in UpdateButtons, which sets arrow visibility from the page nearest the middle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VeldeFen.GolfClubWasteland;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

public class WikiContentLoader : SwipeScrollHorizontal
{
    [SerializeField] private RectTransform       exitButtonRect;
    [SerializeField] private AssetReference      entryAsset;
    [SerializeField] private HorziontalScrollIndicator dots;
    [SerializeField] private Button              leftArrow;
    [SerializeField] private Button              rightArrow;
    [SerializeField] private Button              exitButton;
    [SerializeField] private UIPanelNavigation   navigation;
    [SerializeField] private GameObject          WikiPanel;
    private                  Vector2             velocity;

    /// <summary>
    /// Holds one handle per load, in load order; each handle is added after its operation has
    /// finished.
    /// </summary>
    private List<AsyncOperationHandle<GameObject>> entriesHandle;
    private List<WikiEntry>                        entries;
    // The level index of each page: levels without wiki text have none, so pages and levels differ.
    private List<int>                              pageLevels;
    private int                                    loadAmount;

    protected override bool IsFullscreenAndSnap()
    {
        return true;
    }

    
    void Start()
    {
        // UpdateButtons runs after each snap so the arrows match the page now shown.
        SnapIsDone += UpdateButtons;
        CloudSyncManager.instance.onCloudSyncedChange += RefreshUIOnSync;
    }

    void OnDestroy()
    {
        SnapIsDone -= UpdateButtons;
        CloudSyncManager.instance.onCloudSyncedChange -= RefreshUIOnSync;
    }
    
    void OnDisable()
    {
        
        // Releasing the handle of an instantiate operation destroys the instance it created;
        // handles that are no longer valid are skipped.
        foreach (var handle in entriesHandle)
        {
            if (handle.IsValid())
            {
                Addressables.Release(handle);
            }
        }
    }

    private void RefreshUIOnSync()
    {
    }
    
    public IEnumerator Initialize()
    {
        ResetElements();
        entries = new List<WikiEntry>();
        pageLevels = new List<int>();
        if (entriesHandle != null)
        {
            // A call while shown (a language change) releases the entries of the last call first.
            OnDisable();
        }
        entriesHandle = new List<AsyncOperationHandle<GameObject>>();
        
        buttonRects = new [] { exitButtonRect };
        // Sizes the content to the screen in canvas units by dividing the pixel size by the scale
        // factor; for example, 1920x1080 at a factor of 2 gives 960x540.
        rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height) / CanvasScalerScript.scaleFactor;
        var lastLevelIndex = GameManager.instance.GetSceneListItems().Count - 1;

        // Stops at the first level whose best score is 0 and makes it the last one shown; if every
        // level has a score, the last level is used. With scores 3, 5, 0, 4 the result is index 2.
        for (var j = 0; j < GameManager.instance.GetSceneListItems().Count; j++)
        {
            var bestLevelScore = GameManager.instance.GetBestLevelScore(GameManager.Levels[j].FileName);
            
            if (bestLevelScore == 0)
            {
                lastLevelIndex = j;
                break;
            }
            
            if (j == GameManager.instance.GetSceneListItems().Count - 1)
            {
                lastLevelIndex = j;
            }
        }
        
        ActivateHierarchy();
        yield return StartCoroutine(CreateEntries(lastLevelIndex));
    }

    private IEnumerator CreateEntries(int lastUnlockedLevel)
    {
        // Starts at entries.Count, which Initialize has just reset to 0, and stops after
        // lastUnlockedLevel; demo builds also stop at the demo level count.
        for (var i = entries.Count; i < GameManager.Levels.Count && i <= lastUnlockedLevel; i++)
        {
            if (Utils.IsDemoBuild() && i >= Utils.NUM_OF_DEMO_LEVELS)
            {
                break;
            }

            var level = GameManager.Levels[i];
            
            // A level whose unlock scores are both 0 or below has no wiki text and gets no page,
            // so page numbers and level numbers can differ.
            if (level.WikiUnlock1 <= 0 && level.WikiUnlock2 <= 0)
            {
                continue;
            }
            
            // Each load is awaited before the next one starts, so pages are added in level order.
            yield return StartCoroutine(LoadEntry(lastUnlockedLevel, i, level));
        }

        // The snap waits until every page is loaded so that the target page exists.
        SnapToLevel(lastUnlockedLevel);
    }

    /// <summary>
    /// Snaps to the page of that level, or of the nearest level before it that has one.
    /// </summary>
    public void SnapToLevel(int levelIndex)
    {
        // FindLastIndex returns the last page whose level is at or before levelIndex; with
        // pageLevels 0, 2, 5 and levelIndex 4, that is page 1. If no page qualifies it returns -1,
        // and Max turns that into page 0.
        SnapToElementInstant(Mathf.Max(0, pageLevels.FindLastIndex(level => level <= levelIndex)));
    }

    private IEnumerator LoadEntry(int lastUnlockedLevel, int index, SceneListItem level)
    {
        var asset = entryAsset.InstantiateAsync(Vector3.zero, Quaternion.identity);
  
        asset.Completed += (handle) =>
        {
            // A failed load adds nothing, and both entries and pageLevels are added only on
            // success, so the two lists stay in step.
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                var wikiEntry = handle.Result.GetComponent<WikiEntry>();
                wikiEntry.Initialize(index, level);
                entries.Add(wikiEntry);
                pageLevels.Add(index);
                wikiEntry.gameObject.SetActive(true);
                wikiEntry.SetSize(rectTransform.sizeDelta);
                AddElements(wikiEntry);
            }
            else
            {
                Debug.LogError("WikiEntry prefab not found...");
            }              
        };
       
        yield return asset;
        // The handle is kept even after a failure, so OnDisable can release it.
        entriesHandle.Add(asset);
    }

    private void ActivateHierarchy()
    {
        WikiPanel.SetActive(true);
        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);
    }

    public void RefreshContent()
    {
        for (var i = 0; i < GameManager.Levels.Count && i < entries.Count; i++)
        {
            var wikiEntry = entries[i];
            // pageLevels maps each page back to its level, because page i need not be level i.
            var levelSceneListItem = GameManager.instance.GetSceneListItems()[pageLevels[i]];
            if (levelSceneListItem != null)
            {
                wikiEntry.Initialize(pageLevels[i], levelSceneListItem);
            }
        }
    }
    
    public void SnapToLeft()
    {
        // Scrolling and both arrows stay blocked until the instant snap calls UpdateButtons, which
        // unblocks them.
        ForceScrollBlocked = true;
        leftArrow.interactable = false;
        rightArrow.interactable = false;
        SnapLeftInstant(UpdateButtons);
    }

    public void SnapToRight()
    {
        ForceScrollBlocked = true;
        leftArrow.interactable = false;
        rightArrow.interactable = false;
        SnapRightInstant(UpdateButtons);
    }

    public void UpdateButtons()
    {
        var index = CalculateNearestToMiddle();

        // An arrow shows only where there is a page to move to: there is none to the left of page
        // 0 and none to the right of the last page.
        leftArrow.gameObject.SetActive(index > 0);
        rightArrow.gameObject.SetActive(index < entries.Count - 1);

        // With a single page, or none, neither arrow shows, and focus moves to the exit button.
        if (!rightArrow.gameObject.activeInHierarchy && !leftArrow.gameObject.activeInHierarchy)
        {
            navigation.ForceFocus(exitButton.gameObject);
        }

        leftArrow.interactable = true;
        rightArrow.interactable = true;
        ForceScrollBlocked = false;
    }
    
    public void Select(Vector2 direction)
    {
        if (direction.x < 0)
        {
            if (leftArrow.gameObject.activeInHierarchy)
            {
                leftArrow.Select();
                // this is a hack to get the end swipe animation so the user can see the end result of selection before it updates panel stuff
                leftArrow.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
        else if (direction.x > 0)
        {
            if (rightArrow.gameObject.activeInHierarchy)
            {
                rightArrow.Select();
                // this is a hack to get the end swipe animation so the user can see the end result of selection before it updates panel stuff
                rightArrow.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
    
    public void Stop(bool onNext)
    {
        // Snaps one page forward or back from the nearest page, clamped to the page range; for
        // example, going back from page 0 stays on page 0. UpdateButtons runs when the snap ends.
        SnapToElement(Mathf.Clamp(CalculateNearestToMiddle() + (onNext ? 1 : -1), 0, entries.Count - 1), UpdateButtons);
    }
}
