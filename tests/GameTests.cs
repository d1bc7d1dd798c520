using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Controller;
using NewVersion;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine, input and PlayerPrefs are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the example's scene and checks what the screen shows.
/// </summary>
public class GameTests
{
    private static readonly Color red = new Color(1, 0, 0), green = new Color(0, 1, 0);
    /// <summary>
    /// Debug.Log writes to the console, so "Ad:", "Achievement:" and "plays" lines land here.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        System.Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Advertisement.ready = true;
        Example.Build(false);
    }

    private static string[] Screen(params string[] commands)
    {
        foreach (string command in commands)
        {
            Example.Run(command);
        }
        return Example.Screen().Split('\n');
    }

    /// <summary>
    /// Paints the grid the player's colour at the given slots and another elsewhere, then fires at
    /// a column's bottom ball.
    /// </summary>
    private static string[] Shoot(int column, params (int, int)[] same)
    {
        // The player's current colour is read from its renderer material, so Shoot can match it.
        Color color = UnityEngine.Object.FindObjectsOfType<PlayerController>()[0].GetComponent<Renderer>().material.color;
        foreach (var ball in UnityEngine.Object.FindObjectsOfType<BallTriggerController>().Select(b => b.GetComponent<PointBallController>()))
        {
            // Each ball outside the listed slots gets red, or green when the player is red, so
            // only the listed slots match the shot.
            ball.Color = same.Contains((ball.X, ball.Y)) ? color : color == red ? green : red;
        }
        // Column n is clicked at x = 44 + 56n, so column 3 is clicked at x 212 and column 4 at x
        // 268.
        return Screen($"click {44 + 56 * column} 700");
    }

    /// <summary>
    /// This counts the balls queued after "next: ". The tests watch it fall by one per miss, from
    /// the 4 shown at the start.
    /// </summary>
    private static int NextBalls(string[] screen) => screen[11].Split("next: ")[1].Length;

    [Fact]
    public void MenuPicksTheMode()
    {
        Mode mode = ModeManager.CurrentMode;
        // A MaxTurns of -1 is the endless setting, which the menu line shows as "No limit".
        Assert.Equal((ModeKind.EasyNLimit, -1, 5), (mode.CurrentModeKind, mode.MaxTurns, mode.MaxLives));
        Screen("limit 30");
        Assert.Equal((ModeKind.EasyLimited, 30), (mode.CurrentModeKind, mode.MaxTurns));
        Screen("diff hard");
        Assert.Equal(ModeKind.HardLimited, mode.CurrentModeKind);
        Screen("limit endless");
        Assert.Equal(ModeKind.HardNLimit, mode.CurrentModeKind);
        string[] screen = Screen("mode custom", "turns 9", "lives 3");
        // After "turns 9", the custom mode still reports -1 turns and "No limit".
        Assert.Equal((ModeKind.Custom, Difficulty.Easy, -1, 3), (mode.CurrentModeKind, mode.CurrentDifficulty, mode.MaxTurns, mode.MaxLives));
        Assert.Equal("(Predefined) | Custom | Easy | (Hard) | No limit | 3", screen[13]);
        Screen("diff hard");
        Assert.Equal((ModeKind.Custom, Difficulty.Hard), (mode.CurrentModeKind, mode.CurrentDifficulty));
        Screen("mode predefined");
        Assert.Equal((ModeKind.HardNLimit, 5), (mode.CurrentModeKind, mode.MaxLives));
    }

    [Fact]
    public void PlayFillsTheTopRows()
    {
        string[] screen = Screen("play");
        Assert.All(screen[..4], row => Assert.Matches("^[RGBY]{8}$", row));
        Assert.All(screen[4..11], row => Assert.Equal("........", row));
        Assert.Matches("^ball: [RGBY]   next: [RGBY]{4}$", screen[11]);
        Assert.Equal("open: Game", screen[12]);
        Assert.Equal("Current: 0 | Best: 0", screen[13]);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void AShotSticksBesideTheBallItHits(bool mobile)
    {
        Example.Build(mobile);
        // In "ball: X   next: ...", index 16 is the first queued ball, which becomes the current
        // ball after one shot.
        char next = Screen("play")[11][16];
        string[] screen = Shoot(3);
        Assert.Matches(@"^\.\.\.[RGBY]\.\.\.\.$", screen[4]);
        Assert.StartsWith($"ball: {next}", screen[11]);
    }

    [Fact]
    public void AGroupOfThreeOrMoreClearsAndScores()
    {
        Screen("play");
        // The four listed slots and the shot form a group of five in column 3, which clears rows 0
        // to 4 there and scores 60.
        string[] screen = Shoot(3, (3, 0), (3, 1), (3, 2), (3, 3));
        Assert.All(screen[..5], row => Assert.Equal('.', row[3]));
        Assert.Equal("Current: 60 | Best: 0", screen[13]);
        Assert.Contains("Pop plays", output.ToString());
    }

    [Fact]
    public void MissesCostLivesAndOnlyEasyRefillsThemOnAClear()
    {
        Screen("play");
        // In easy mode a miss takes the queue from 4 to 3, and a clear of three refills it to 4.
        Assert.Equal(3, NextBalls(Shoot(3)));
        Assert.Equal(4, NextBalls(Shoot(4, (4, 3), (5, 3))));
        Example.Build(false);
        Screen("diff hard", "play");
        Assert.Equal(3, NextBalls(Shoot(3)));
        // The same clear in hard mode leaves the queue at 3.
        Assert.Equal(3, NextBalls(Shoot(4, (4, 3), (5, 3))));
    }

    [Fact]
    public void TheGridFallsARowWhenTheLivesRunOut()
    {
        string[] screen = Screen("play");
        for (int i = 0; i < 5; i++)
        {
            screen = Shoot(3);
        }
        // After five misses, column 0 holds 5 balls instead of 4 above 6 empty rows, and the queue
        // is back at 4.
        Assert.Matches(@"^[RGBY]{5}\.{6}$", string.Concat(screen[..11].Select(row => row[0])));
        Assert.Equal(4, NextBalls(screen));
    }

    [Fact]
    public void AShotThatTouchesNothingComesBackFree()
    {
        Assert.Equal(Screen("play"), Screen("click 0 40"));
    }

    [Fact]
    public void PauseStopsShots()
    {
        string[] playing = Screen("play", "pause");
        Assert.Equal(playing[4], Shoot(3)[4]);
        Screen("resume");
        Assert.NotEqual(playing[4], Shoot(3)[4]);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void TheGameEndsAtTheTurnLimitWithAnAdAtEveryFifthEnd(bool adReady)
    {
        // With "toAdd" at 4 beforehand, this game's end is the one that plays the video ad when an
        // ad is ready.
        PlayerPrefs.SetInt("toAdd", 4);
        Advertisement.ready = adReady;
        Example.Build(false);
        Screen("mode custom", "turns 2", "lives 9", "play");
        // The first turn clears three balls for 30 points. The second turn is a miss that reaches
        // the 2-turn limit.
        Shoot(3, (3, 3), (4, 3));
        string[] screen = Shoot(3);
        Assert.Equal("open: Game, End", screen[12]);
        Assert.EndsWith("Scored: 30 New record!", screen[13]);
        // The best is saved under a key built from the mode, difficulty, turn limit and lives.
        Assert.Equal(30, PlayerPrefs.GetInt("custom-Easy-2-9"));
        Assert.Equal(adReady, output.ToString().Contains("Ad: video"));
    }

    [Fact]
    public void TheGameEndsWhenABallReachesTheLastRow()
    {
        Screen("play");
        string[] screen = Shoot(3, (3, 3), (4, 3));
        for (int shot = 0; shot < 7; shot++)
        {
            Assert.Equal("open: Game", screen[12]);
            screen = Shoot(3);
        }
        Assert.Equal("open: Game, End", screen[12]);
        Assert.Equal(30, PlayerPrefs.GetInt("bestScoore"));
        Social.LoadScores(GPGSIds.leaderboard_easy_endless_best_scores, scores => Assert.Equal(30, scores[0].value));
        // With PlayerPrefs cleared in the constructor, this end plays no ad.
        Assert.DoesNotContain("Ad:", output.ToString());
        Assert.EndsWith("Best: 30", Screen("play")[13]);
    }

    [Fact]
    public void ABestOnTheLeaderboardComesBack()
    {
        // The score is reported before Build, so the 700 shown as best must come from the
        // leaderboard.
        Social.ReportScore(700, GPGSIds.leaderboard_hard_30_best_scores, success => { });
        Example.Build(false);
        Assert.EndsWith("Best: 700", Screen("diff hard", "limit 30", "play")[13]);
    }

    [Fact]
    public void ScoresUnlockTheAchievementsTheyReach()
    {
        Screen("play");
        ScoreController.Instance.Scored(35);
        Assert.Contains("Achievement: " + GPGSIds.achievement_500_points, output.ToString());
        Assert.DoesNotContain(GPGSIds.achievement_1000_points, output.ToString());
    }

    [Fact]
    public void SoundSettingsAreKeptAcrossARestart()
    {
        Screen("music", "volume 0.5", "pop 0.2");
        // PlayerPrefs is cleared only in the constructor, so the rebuilt game reads back the saved
        // sound settings.
        Engine.Quit();
        Example.Build(false);
        Assert.Equal("sound: muted, music 0.5, pop 0.2", Example.Screen().Split('\n')[14]);
    }
}
