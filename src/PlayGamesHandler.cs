/*
 * Signs the player in to Google Play Games when the component starts and keeps one instance alive
 * across scenes for leaderboard and achievement calls. After a successful sign-in it loads the
 * player's achievements and lines them up with local progress. Completed ones set matching
 * PlayerPrefs flags, while for achievements not yet completed it checks car and level values in
 * PlayerPrefs and reports the goals already met as fully reached. Score and achievement reports go
 * through the Social API, which PlayGamesPlatform.Activate points at Play Games.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
public class PlayGamesHandler : MonoBehaviour
{

    /// <summary>
    /// Singleton reference, set in Start; a later copy destroys itself in Awake.
    /// </summary>
    public static PlayGamesHandler instance;
    /// <summary>
    /// Becomes true only in a successful sign-in callback, and OnLogOut does not reset it.
    /// </summary>
    public bool authenticate = false;
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate must run before LogIn so that Social.localUser and the other Social calls go to
        // Play Games.
        PlayGamesPlatform.Activate();
        LogIn();
    }

    public void LogIn()
    {
        // Authenticate answers asynchronously, and achievements are loaded only after a successful
        // sign-in.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Sucess");
                authenticate = true;
                LoadAchievements();

            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }
    public void OnAddScoreToLeaderBorad(string id)
    {
        // Reports only when signed in; otherwise the call does nothing. The reported value is
        // always 100, whatever the caller's progress.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(100, id, success =>
            {
                if (success)
                {
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }


    public void OnLogOut()
    {
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
    }

    public void OnShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
    public void OnShowAchivements()
    {
        Social.ShowAchievementsUI();
    }

    public void NonIncrementAchievements(string id)
    {
        // A progress of 100 marks a standard achievement as unlocked. The callback ignores the
        // result.
        Social.ReportProgress(id, 100f, success => {

        });

    }
    public void LoadAchievements()
    {
        Social.LoadAchievements(achievements =>
        {
            // An empty list only logs a message and changes no PlayerPrefs.
            if (achievements.Length > 0)
            {
                Debug.Log("Got " + achievements.Length + " achievement instances");
                string myAchievements = "My achievements:\n";
                foreach (IAchievement achievement in achievements)
                {
                    if (achievement.completed)
                    {

                        // Each completed achievement id writes its own flag, and only while that
                        // flag is still 0, so values already set stay as they are.
                        if (achievement.id == "ACHIEVEMENT_ID_UNLOCK_2ND_CAR" && PlayerPrefs.GetInt("achievement_unlock_2nd_car", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_unlock_2nd_car", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_UNLOCK_3RD_CAR" && PlayerPrefs.GetInt("achievement_unlock_3rd_car", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_unlock_3rd_car", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_UNLOCK_4TH_CAR" && PlayerPrefs.GetInt("achievement_unlock_4th_car", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_unlock_4th_car", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_UNLOCK_5TH_CAR" && PlayerPrefs.GetInt("achievement_unlock_5th_car", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_unlock_5th_car", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_COMPLETE_FIRST_5_LEVELS" && PlayerPrefs.GetInt("achievement_complete_first_5_levels", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_5_levels", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_COMPLETE_FIRST_10_LEVELS" && PlayerPrefs.GetInt("achievement_complete_first_10_levels", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_10_levels", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_COMPLETE_FIRST_15_LEVELS" && PlayerPrefs.GetInt("achievement_complete_first_15_levels", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_15_levels", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_COMPLETE_FIRST_20_LEVELS" && PlayerPrefs.GetInt("achievement_complete_first_20_levels", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_20_levels", 1);
                        }
                        if (achievement.id == "ACHIEVEMENT_ID_COMPLETE_FIRST_30_LEVELS" && PlayerPrefs.GetInt("achievement_complete_first_30_levels", 0) == 0)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_30_levels", 1);
                        }

                    }
                    else
                    {
                        // These checks do not depend on which achievement is being looked at.
                        // Every incomplete entry reruns all of them, so one pass can report the
                        // same goal several times. A car counts when its Car key equals 3, and
                        // levels use LevelID thresholds. For example, LevelID 12 passes 4 and 9,
                        // so the five- and ten-level goals are reported, but not 14, 19 or 29.
                        if (PlayerPrefs.GetInt("Car1", 0) == 3)
                        {
                            NonIncrementAchievements("ACHIEVEMENT_ID_UNLOCK_2ND_CAR");
                            PlayerPrefs.SetInt("achievement_unlock_2nd_car", 1);
                        }
                        if (PlayerPrefs.GetInt("Car2", 0) == 3)
                        {
                            NonIncrementAchievements("ACHIEVEMENT_ID_UNLOCK_3RD_CAR");
                            PlayerPrefs.SetInt("achievement_unlock_3rd_car", 1);
                        }
                        if (PlayerPrefs.GetInt("Car3", 0) == 3)
                        {
                            NonIncrementAchievements("ACHIEVEMENT_ID_UNLOCK_4TH_CAR");
                            PlayerPrefs.SetInt("achievement_unlock_4th_car", 1);
                        }
                        if (PlayerPrefs.GetInt("Car4", 0) == 3)
                        {
                            NonIncrementAchievements("ACHIEVEMENT_ID_UNLOCK_5TH_CAR");
                            PlayerPrefs.SetInt("achievement_unlock_5th_car", 1);
                        }
                        if (PlayerPrefs.GetInt("LevelID", 0) >= 4)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_5_levels", 1);
                            NonIncrementAchievements("ACHIEVEMENT_ID_COMPLETE_FIRST_5_LEVELS");
                        }
                        if (PlayerPrefs.GetInt("LevelID", 0) >= 9)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_10_levels", 1);
                            NonIncrementAchievements("ACHIEVEMENT_ID_COMPLETE_FIRST_10_LEVELS");
                        }
                        if (PlayerPrefs.GetInt("LevelID", 0) >= 14)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_15_levels", 1);
                            NonIncrementAchievements("ACHIEVEMENT_ID_COMPLETE_FIRST_15_LEVELS");
                        }
                        if (PlayerPrefs.GetInt("LevelID", 0) >= 19)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_20_levels", 1);
                            NonIncrementAchievements("ACHIEVEMENT_ID_COMPLETE_FIRST_20_LEVELS");
                        }
                        if (PlayerPrefs.GetInt("LevelID", 0) >= 29)
                        {
                            PlayerPrefs.SetInt("achievement_complete_first_30_levels", 1);
                            NonIncrementAchievements("ACHIEVEMENT_ID_COMPLETE_FIRST_30_LEVELS");
                        }
                    }

                    // Appends one tab-indented line per achievement with its id, percent,
                    // completed flag and last report time, logged once after the loop.
                    myAchievements += "\t" + achievement.id + " " +
                                     achievement.percentCompleted + " " +
                                     achievement.completed + " " +
                                     achievement.lastReportedDate + "\n";
                }
                Debug.Log(myAchievements);
            }
            else
            {
                Debug.Log("No achievements returned");
            }
        });
    }


}
