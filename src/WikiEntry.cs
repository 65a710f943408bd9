/*
 * One wiki page for a level, showing a localized title, a numbered label and up to two wiki texts.
 * Each text appears once the best score reaches that text's unlock score. Until then it is
 * replaced by the unlock score, a localized label and a blacked-out copy that keeps the text's
 * line breaks. The page is rebuilt on Initialize, on enable and on each language change while it
 * is enabled.
 */
using System;
using VeldeFen.GolfClubWasteland;
using UnityEngine;
using UnityEngine.UI;

public class WikiEntry : ScrollListElement
{
    private const char   BLACKOUT_CHAR = '†';
    private const string ENTRY_LABEL = "EntryLabel";
    private const string UNLOCK_STROKES_LABEL = "UnlockWikiLabel";
    [SerializeField] private Text       textField;
    [SerializeField] private Text       title;
    [SerializeField] private Text       label;

    private string entryText;
    private int    index;
    private SceneListItem    level;

    private void OnEnable()
    {
        LocalizationManager.instance.onLanguageChange += UpdateText;
        UpdateText();
    }
    
    private void OnDisable()
    {
        LocalizationManager.instance.onLanguageChange -= UpdateText;
    }

    private void UpdateText()
    {
        var bestLevelScore = GameManager.instance.GetBestLevelScore(level.FileName);
        
        title.text = LocalizationManager.instance.GetLocalizedValue(level.FileName).Replace('\n', ' ');
        // index is zero-based, so the first page is numbered 1.
        label.text = $"{LocalizationManager.instance.GetLocalizedValue(ENTRY_LABEL)} {index + 1}:";

        entryText = "";
        AddWikiText(level.FileName, 0, bestLevelScore, level.WikiUnlock1);
        AddWikiText(level.FileName, 1, bestLevelScore, level.WikiUnlock2);
        
        textField.text = entryText;
    }

    public void Initialize(int index, SceneListItem level)
    {
        this.index = index;
        this.level = level;
        
        UpdateText();
    }

    /// <summary>
    /// Here index is the text slot, 0 or 1, used in the localization key; it is not the page index
    /// field.
    /// </summary>
    private void AddWikiText(string levelName, int index, int levelScore, int unlockScore)
    {
        // An unlock score of 0 means this slot has no text.
        if (unlockScore == 0)
        {
            return;
        }
        
        textField.color = ColorConsts.darkWhite;
        var keyName   = levelName + "_wiki_" + index;
        var wikiText  = LocalizationManager.instance.GetLocalizedValue(keyName);
        // Lower scores unlock the text. With an unlock score of 4, a best of 3 or 4 shows it and a
        // best of 5 hides it. A best of 0, meaning no score yet, also keeps it hidden.
        if (unlockScore >= levelScore && levelScore > 0)
        {
            entryText += wikiText + "\n\n";
        }
        else
        {
            entryText += "<i><color=#ffffffbb>/" + unlockScore + " " + LocalizationManager.instance.GetLocalizedValue(UNLOCK_STROKES_LABEL) + "/</color></i>\n";
            // Every character except a line break becomes BLACKOUT_CHAR, so the hidden text keeps
            // its length and its line layout.
            for (var i = 0; i < wikiText.Length; i++)
            {
                if (wikiText[i] == '\n')
                {
                    entryText += wikiText[i];
                }
                else
                {
                    entryText += BLACKOUT_CHAR;
                }
            }
            
            entryText += "\n\n";
        }
    }

    public override void Clicked()
    {

    }
}
