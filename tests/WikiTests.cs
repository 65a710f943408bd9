/*
 * Drives the pause menu's wiki with scripted input and checks which pages exist and how many texts
 * stay locked for given saved best scores. Each test sets scores through GamePrefManager, replays
 * OpenWiki to reach the page and then reads the rendered screen text, counting lock markers with
 * Locked.
 */
using System.Text.RegularExpressions;
using VeldeFen.GolfClubWasteland;
using Xunit;

public class WikiTests
{
    /// <summary>
    /// Pause, two downward steps each released with canceled, Confirm, then half a second for the
    /// page to draw.
    /// </summary>
    static readonly string[] OpenWiki = { "action Gameplay/Pause performed true", "action UI/Select performed 0,-1", "action UI/Select canceled",
        "action UI/Select performed 0,-1", "action UI/Select canceled", "action UI/Confirm performed true", "wait 0.5" };

    /// <summary>
    /// Each locked text shows one "strokes to unlock/" marker, so 0 means every text on the page is
    /// readable.
    /// </summary>
    static int Locked(Game game) => Regex.Matches(game.Screen, "strokes to unlock/").Count;

    [Fact] // The pause menu's wiki pages up to the first unplayed level, pages by arrow and held direction, reloads, closes.
    public void WikiFromThePauseMenuPagesReloadsAndCloses()
    {
        using var game = new Game().Play();
        GamePrefManager.SetSceneScore("Level_01", 5);
        GamePrefManager.SetSceneScore("Level_02", 4);
        // Level_04 is left without a score, which makes it the first unplayed level.
        GamePrefManager.SetSceneScore("Level_03", 4);
        game.Run(OpenWiki);
        Assert.Contains("First Tee\nEntry 1:\nThe club lawn was the last grass kept green by hand.", game.Screen);
        Assert.Contains("/3 strokes to unlock/</color></i>\n††††", game.Screen);
        Assert.DoesNotContain("Members still pay", game.Screen);

        // Holding right for a second pages on until it stops at Old Mall, Level_04's page; with no
        // score there, both of its texts are locked.
        game.Run("action UI/Select performed 1,0", "wait 1", "action UI/Select canceled", "wait 0.2");
        Assert.Contains("Old Mall\nEntry 4:", game.Screen);
        Assert.Equal(2, Locked(game));
        // No line is a bare ">", so no further page is offered.
        Assert.DoesNotContain(">", game.Screen.Split('\n'));

        // One step left lands on Dry Lake rather than Level_03, which has no page; with a best of
        // 4, both of its texts are unlocked.
        game.Run("action UI/Select performed -1,0", "action UI/Select canceled", "wait 0.2");
        Assert.Contains("Dry Lake\nEntry 2:\nThe lake dried up", game.Screen);
        Assert.Equal(0, Locked(game));

        LocalizationManager.instance.ChangeLanguage("de");
        game.Run("wait 0.5");
        var german = game.Screen;
        LocalizationManager.instance.ChangeLanguage("en");
        // Cancel closes the wiki and returns to the pause menu.
        game.Run("wait 0.5", "action UI/Cancel performed true", "wait 1");
        Assert.Contains("Eintrag", german);
        Assert.DoesNotContain("Entry", game.Screen);
        Assert.Contains("PAUSED", game.Screen);
    }

    [Fact] // A stroke count unlocks a wiki text when it reaches a threshold the best did not; the page shows each text by the best.
    public void NewWikiUnlocksAndBlackoutFollowTheThresholds()
    {
        using var game = new Game().Play();
        var gm = GameManager.instance;
        // Worked trace for Level_01, whose thresholds are 5 and 3: with no score, 6 unlocks
        // nothing and 5 does; after a best of 5, 4 adds nothing and 3 does; after a best of 3,
        // even 1 adds nothing.
        Assert.False(gm.IsNewWikiUnlocked(6));
        Assert.True(gm.IsNewWikiUnlocked(5));
        GamePrefManager.SetSceneScore("Level_01", 5);
        Assert.False(gm.IsNewWikiUnlocked(4));
        Assert.True(gm.IsNewWikiUnlocked(3));
        GamePrefManager.SetSceneScore("Level_01", 3);
        Assert.False(gm.IsNewWikiUnlocked(1));

        game.Run("action Gameplay/Pause performed true", "action UI/Select performed 0,-1", "action UI/Select performed 0,-1");
        // Pairs of best score and expected locked count: 0 (unplayed) and 6 pass neither
        // threshold, 5 passes one, and 3 and 1 pass both.
        foreach (var (best, locked) in new[] { (0, 2), (6, 2), (5, 1), (3, 0), (1, 0) })
        {
            GamePrefManager.SetSceneScore("Level_01", best);
            game.Run("action UI/Confirm performed true", "wait 0.5");
            Assert.Equal(locked, Locked(game));
            game.Run("action UI/Cancel performed true", "wait 0.5");
        }
    }

    [Fact] // A level with neither wiki threshold gets no page; the wiki opens on the current level's page.
    public void LevelsWithoutWikiGetNoPage()
    {
        using var game = new Game().Play();
        // Every level gets a score of 5, so all pages up to the last level can be reached.
        foreach (var level in new[] { "Level_01", "Level_02", "Level_03", "Level_04" }) GamePrefManager.SetSceneScore(level, 5);
        // Index 3 loads Old Mall (Level_04), and the wiki opens on that page.
        InGameGui.instance.GoToLevel(3);
        game.Run("wait 8");
        game.Run(OpenWiki);
        Assert.Contains("Old Mall\nEntry 4:", game.Screen);
        // Paging back skips Level_03, which has neither threshold, and lands on Dry Lake.
        game.Run("action UI/SecondarySelect performed -1", "wait 0.2");
        Assert.Contains("Dry Lake\nEntry 2:", game.Screen);
        game.Run("action UI/SecondarySelect performed 1", "action UI/SecondarySelect performed 1", "wait 0.2");
        Assert.Contains("Last Green\nEntry 5:", game.Screen);
    }
}
