/*
 * Keeps the current game's score, shows it beside the current mode's best, and stores a beaten
 * best in PlayerPrefs. Predefined mode kinds map to fixed PlayerPrefs keys and leaderboard ids,
 * and a beaten best for them is also posted through GoogleServiceController. Custom modes get a
 * key built from difficulty, turns and lives, and no leaderboard. StartGame must run after the
 * mode is chosen, Scored on each clear, and EndGame at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
    [SerializeField]
    private Text currentText;

    [SerializeField]
    private Text pauseCurrentText;

    [SerializeField]
    private Text endgameCurrentText;

    [SerializeField]
    private Text bestText;

    /// <summary>
    /// Custom has no entry in either table, so every lookup is guarded by a Custom check.
    /// </summary>
    private readonly Dictionary<ModeKind, string> bestsDictionary = new Dictionary<ModeKind, string>()
    {
        {ModeKind.EasyNLimit,"bestScoore" },
        {ModeKind.EasyLimited,"bestELimit" },
        {ModeKind.HardNLimit,"bestHard" },
        {ModeKind.HardLimited,"bestHLimit" },
    };

    private readonly Dictionary<ModeKind, string> bestsGoogleDictionary = new Dictionary<ModeKind, string>()
    {
        {ModeKind.EasyNLimit,GPGSIds.leaderboard_easy_endless_best_scores },
        {ModeKind.EasyLimited,GPGSIds.leaderboard_easy_30_best_scores },
        {ModeKind.HardNLimit,GPGSIds.leaderboard_hard_endless_best_scores },
        {ModeKind.HardLimited,GPGSIds.leaderboard_hard_30_best_scores },
    };

    private int currentScore;
    private int currentBest;

    public static ScoreController Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(LoadBestsDelay());
    }

    private IEnumerator LoadBestsDelay()
    {
        // Counts unscaled time, so a Time.timeScale of 0 does not hold it back.
        yield return new WaitForSecondsRealtime(0.15f);
        LoadBests();
    }

    /// <summary>
    /// Passes each predefined kind's leaderboard id, with its local key, to
    /// GoogleServiceController.UpdateBests.
    /// </summary>
    public void LoadBests()
    {
        foreach (ModeKind item in System.Enum.GetValues(typeof(ModeKind)))
        {
            if (item == ModeKind.Custom)
            {
                continue;
            }
            GoogleServiceController.Instance.UpdateBests(bestsGoogleDictionary[item], bestsDictionary[item]);
        }
    }

    public void StartGame()
    {
        currentScore = 0;
        currentBest = LoadBest();
        UpdateTexts();
    }

    private void UpdateTexts()
    {
        currentText.text = string.Format("Current: {0}", currentScore);
        pauseCurrentText.text = string.Format("Current:\n{0}", currentScore);
        bestText.text = string.Format("Best: {0}", currentBest);
    }

    private int LoadBest()
    {
        int res = 0;

        if (NewVersion.ModeManager.CurrentMode.CurrentModeKind != ModeKind.Custom)
        {
            res = PlayerPrefs.GetInt(bestsDictionary[NewVersion.ModeManager.CurrentMode.CurrentModeKind], 0);
        }
        else
        {
            // Hard with 30 turns and 3 lives gives "custom-Hard-30-3", and an endless Easy game
            // with 5 lives gives "custom-Easy--1-5".
            string customKey = string.Format("custom-{0}-{1}-{2}", NewVersion.ModeManager.CurrentMode.CurrentDifficulty,
                NewVersion.ModeManager.CurrentMode.MaxTurns, NewVersion.ModeManager.CurrentMode.MaxLives);
            res = PlayerPrefs.GetInt(customKey, 0);
        }

        return res;
    }

    public void EndGame()
    {
        endgameCurrentText.text = string.Format(currentScore > currentBest ? "Scored: {0}\nNew record!" : "Scored: {0}",
            currentScore);
        // Only a strictly higher score is saved; tying the best changes nothing.
        if (currentScore > currentBest)
        {
            SaveBest();
        }
    }

    private void SaveBest()
    {
        if (NewVersion.ModeManager.CurrentMode.CurrentModeKind != ModeKind.Custom)
        {
            PlayerPrefs.SetInt(bestsDictionary[NewVersion.ModeManager.CurrentMode.CurrentModeKind], currentScore);
            GoogleServiceController.Instance.PostScore(currentScore, bestsGoogleDictionary[NewVersion.ModeManager.CurrentMode.CurrentModeKind]);
        }
        else
        {
            string customKey = string.Format("custom-{0}-{1}-{2}", NewVersion.ModeManager.CurrentMode.CurrentDifficulty,
                NewVersion.ModeManager.CurrentMode.MaxTurns, NewVersion.ModeManager.CurrentMode.MaxLives);
            PlayerPrefs.SetInt(customKey, currentScore);
        }
    }

    public void Scored(int killed)
    {
        // Each clear is worth 30, plus 15 for every one beyond three: 5 gives 30 + 2 × 15 = 60,
        // and 3 or fewer give 30.
        killed -= 3;
        currentScore += 30;
        if (killed > 0)
        {
            currentScore += killed * 15;
        }
        
        UpdateAchivments();
        UpdateTexts();
    }

    private void UpdateAchivments()
    {
        GoogleServiceController.Instance.UpdateScoreAchievments(currentScore);
    }

    private void OnDestroy()
    {
        // Flushes the PlayerPrefs writes made during the session to storage.
        PlayerPrefs.Save();
    }
}
