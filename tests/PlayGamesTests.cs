/*
 * Tests sign-in, achievements and leaderboards driven by the Garage scene's start and by the saved
 * car and level preferences. Each test first calls Run.Elsewhere, which reruns the same test in a
 * fresh load of the game with its own preferences file, so statics and preferences begin empty and
 * the outer call just returns. Start seeds the preferences before the scene is built, so the first
 * frame already sees them.
 */
using UnityEngine;
using Xunit;

public class PlayGamesTests
{
    /// <summary>
    /// Sets Car1 to 3 and the given LevelID, starts the scene, and returns the handler's static
    /// instance, which the scene's start must have set.
    /// </summary>
    static PlayGamesHandler Start(int levelID)
    {
        PlayerPrefs.SetInt("Car1", 3);
        PlayerPrefs.SetInt("LevelID", levelID);
        Run.Start("Garage");
        return PlayGamesHandler.instance;
    }

    [Fact]
    public void StartSignsInAndReportsTheBoughtCarsAndTheLevelReached()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        PlayGamesHandler handler = Start(5);
        Assert.True(handler.authenticate);
        // With Car1 at 3 the second-car flag is expected set and the third-car flag left at its
        // default 0.
        Assert.Equal(1, PlayerPrefs.GetInt("achievement_unlock_2nd_car", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("achievement_unlock_3rd_car", 0));
        // Captures the console text written while the achievements are shown.
        string shown = Run.Output(handler.OnShowAchivements);
        Assert.Contains("UNLOCK_2ND_CAR: completed", shown);
        Assert.Contains("COMPLETE_FIRST_5_LEVELS: completed", shown);
        Assert.Contains("UNLOCK_3RD_CAR: 0%", shown);
    }

    /// <summary>
    /// Each ID is one below a threshold of 5, 10, 15, 20 or 30. For example, 4 completes only the
    /// 5-level range, while 3 completes none.
    /// </summary>
    [Theory]
    [InlineData(3, 0)]
    [InlineData(4, 1)]
    [InlineData(9, 2)]
    [InlineData(14, 3)]
    [InlineData(19, 4)]
    [InlineData(29, 5)]
    public void LevelReachedCompletesTheAchievementsOfEveryRangeUpToIt(int levelID, int ranges)
    {
        // The case arguments are passed on so the fresh run repeats this same case.
        if (Run.Elsewhere(levelID, ranges))
        {
            return;
        }
        Start(levelID);
        string[] levels = { "5", "10", "15", "20", "30" };
        for (int i = 0; i < levels.Length; i++)
        {
            // Only the first `ranges` entries of the list are expected to be 1. Unset flags read
            // as the default 0.
            Assert.Equal(i < ranges ? 1 : 0, PlayerPrefs.GetInt("achievement_complete_first_" + levels[i] + "_levels", 0));
        }
    }

    [Fact]
    public void LeaderboardTakesScoresOnlyWhileSignedIn()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        // The score posted before OnLogOut is listed with 100, and the one posted after it is
        // absent.
        PlayGamesHandler handler = Start(0);
        handler.OnAddScoreToLeaderBorad("BOARD_A");
        handler.OnLogOut();
        handler.OnAddScoreToLeaderBorad("BOARD_B");
        string boards = Run.Output(handler.OnShowLeaderBoard);
        Assert.Contains("BOARD_A: 100", boards);
        Assert.DoesNotContain("BOARD_B", boards);
    }

    [Fact]
    public void CompletedAchievementSetsItsFlagWhenLoadedAgain()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        PlayGamesHandler handler = Start(0);
        handler.NonIncrementAchievements("ACHIEVEMENT_ID_UNLOCK_4TH_CAR");
        Assert.Contains("UNLOCK_4TH_CAR: completed", Run.Output(handler.OnShowAchivements));
        // The completed achievement shows at once, but its preference flag stays 0 until
        // LoadAchievements reads the achievements back.
        Assert.Equal(0, PlayerPrefs.GetInt("achievement_unlock_4th_car", 0));
        handler.LoadAchievements();
        Assert.Equal(1, PlayerPrefs.GetInt("achievement_unlock_4th_car", 0));
    }
}
