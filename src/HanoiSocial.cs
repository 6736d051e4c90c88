/*
 * Keeps a puzzle game's per-level scores, overall highscore, highest solved level and achievements
 * on a local XMLSocialPlatform, and mirrors them to an optional remote ISocialPlatform. The
 * constructor builds the achievement descriptions. InitLocalPlatform then creates the leaderboards
 * and registers the descriptions locally, LoadPlatform loads their scores, and SetRemotePlatform
 * attaches the remote and, with auto-submit on, runs a two-way sync and saves. After that, the Add
 * methods record only improvements locally and, when auto-submit is on, send the same values to
 * the remote. Entries are marked with a per-remote bit once the remote confirms. The getters read
 * the local user's values back and return -1 when nothing is recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using Range = UnityEngine.SocialPlatforms.Range;


public class HanoiSocial
{
    // CgkIpKr6rO0KEAIQBA = Demo-achievement id for itowerpro 
    public const int REMOTEID_GOOGLE_PLAY = 1;
    public const int REMOTEID_GAME_CENTER = 2;

    // CgkIpKr6rO0KEAIQBA = Demo-achievement id for itowerpro 
    public const int REMOTEID = 1;
    public const string KEY_ACHIEVEMENTS = "achievements_y";

    public const string A_LEVEL3 = "CgkIpKr6rO0KEAIQBQ";
    public const string A_LEVEL4 = "CgkIpKr6rO0KEAIQBg";
    public const string A_LEVEL5 = "CgkIpKr6rO0KEAIQBw";
    public const string A_LEVEL6 = "CgkIpKr6rO0KEAIQCA";
    public const string A_LEVEL7 = "CgkIpKr6rO0KEAIQCQ";
    public const string A_LEVEL8 = "CgkIpKr6rO0KEAIQCg";
    public const string A_LEVEL9 = "CgkIpKr6rO0KEAIQCw";
    public const string A_LEVEL10 = "CgkIpKr6rO0KEAIQDA";
    public const string A_LEVEL11 = "CgkIpKr6rO0KEAIQDQ";
    public const string A_LEVEL12 = "CgkIpKr6rO0KEAIQDg";
    public const string A_LEVEL13 = "CgkIpKr6rO0KEAIQDw";
    public const string A_LEVEL14 = "CgkIpKr6rO0KEAIQEA";
    public const string A_LEVEL15 = "CgkIpKr6rO0KEAIQEQ";
    public const string A_LEVEL16 = "CgkIpKr6rO0KEAIQJg";
    public const string A_LEVEL17 = "CgkIpKr6rO0KEAIQJw";
    public const string A_LEVEL18 = "CgkIpKr6rO0KEAIQKA";
    public const string A_LEVEL19 = "CgkIpKr6rO0KEAIQKQ";
    public const string A_LEVEL20 = "CgkIpKr6rO0KEAIQKg";
    public const string A_DEMO = "CgkIpKr6rO0KEAIQBA";
    public const string A_1MPS = "CgkIpKr6rO0KEAIQAQ";
    public const string A_2MPS = "CgkIpKr6rO0KEAIQAg";
    public const string A_3MPS = "CgkIpKr6rO0KEAIQAw";
    /// <summary>
    /// Indexed directly by level number, so the first three slots are empty placeholders and index
    /// 3 holds the level 3 id; the last index is 20.
    /// </summary>
    public static string[] A_LEVELS = new string[] { "", "", "", A_LEVEL3, A_LEVEL4,A_LEVEL5,A_LEVEL6,A_LEVEL7,A_LEVEL8,A_LEVEL9,A_LEVEL10,A_LEVEL11,A_LEVEL12,A_LEVEL13,A_LEVEL14,A_LEVEL15,A_LEVEL16,A_LEVEL17,A_LEVEL18,A_LEVEL19,A_LEVEL20 };
    public static string[] L_LEVELS = new string[] {"", "", "", L_LEVEL3, L_LEVEL4,L_LEVEL5,L_LEVEL6,L_LEVEL7,L_LEVEL8,L_LEVEL9,L_LEVEL10,L_LEVEL11,L_LEVEL12,L_LEVEL13,L_LEVEL14,L_LEVEL15,L_LEVEL16,L_LEVEL17,L_LEVEL18,L_LEVEL19,L_LEVEL20 };
    /// <summary>
    /// Achievement points per level, indexed by level number; only 20 entries exist, so indexes 0
    /// to 19 are valid, for example level 10 gives 35 points.
    /// </summary>
    public static int[] L_POINTS = new int[] { 0,0,0,5,5,10,15,20,25,30,35,40,45,50,55,60,70,75,100,200 };

    // Leaderboard
    // Highscore ranked by total score
    // Highest Level
    // Highest level 3 score
    // .. Highest level 20 score
    public const string L_SCORE = "CgkIpKr6rO0KEAIQEw";
    public const string L_HIGHLEVEL = "CgkIpKr6rO0KEAIQEg";
    public const string L_LEVEL3 = "CgkIpKr6rO0KEAIQFA";
    public const string L_LEVEL4 = "CgkIpKr6rO0KEAIQFQ";
    public const string L_LEVEL5 = "CgkIpKr6rO0KEAIQFg";
    public const string L_LEVEL6 = "CgkIpKr6rO0KEAIQFw";
    public const string L_LEVEL7 = "CgkIpKr6rO0KEAIQGA";
    public const string L_LEVEL8 = "CgkIpKr6rO0KEAIQGQ";
    public const string L_LEVEL9 = "CgkIpKr6rO0KEAIQGg";
    public const string L_LEVEL10 = "CgkIpKr6rO0KEAIQGw";
    public const string L_LEVEL11 = "CgkIpKr6rO0KEAIQHA";
    public const string L_LEVEL12 = "CgkIpKr6rO0KEAIQHQ";
    public const string L_LEVEL13 = "CgkIpKr6rO0KEAIQHg";
    public const string L_LEVEL14 = "CgkIpKr6rO0KEAIQHw";
    public const string L_LEVEL15 = "CgkIpKr6rO0KEAIQIA";
    public const string L_LEVEL16 = "CgkIpKr6rO0KEAIQIQ";
    public const string L_LEVEL17 = "CgkIpKr6rO0KEAIQIg";
    public const string L_LEVEL18 = "CgkIpKr6rO0KEAIQIw";
    public const string L_LEVEL19 = "CgkIpKr6rO0KEAIQJA";
    public const string L_LEVEL20 = "CgkIpKr6rO0KEAIQJQ";

    XMLSocialPlatform localPlatform = null;
    ISocialPlatform remotePlatform = null;
    /// <summary>
    /// Gates every remote report made by the Add methods and the sync run by SetRemotePlatform;
    /// when false, results are written only to the local platform.
    /// </summary>
    bool autoSubmitToRemote = false;

    // Leaderboards
    XMLLeaderboard l_highscore;
    XMLLeaderboard l_highestLevel;
    /// <summary>
    /// Nineteen slots: index 0 is the highscore board, index 1 the highest-level board, and level i
    /// (3 to 19) sits at i - 1, so indexes 2 to 18 hold the level boards.
    /// </summary>
    XMLLeaderboard[] l_all = new XMLLeaderboard[20 - 1];
    /// <summary>
    /// Indexed by level number; only indexes 3 to 19 are filled, the rest stay null.
    /// </summary>
    XMLLeaderboard[] l_level = new XMLLeaderboard[20];

    // Achievements
    Texture2D icon = null;
    AchievementDescription a_demo;
    AchievementDescription a_1mps;
    AchievementDescription a_2mps;
    AchievementDescription a_3mps;
    /// <summary>
    /// Twenty-one slots: 0 is the demo achievement, 1 to 3 the move-rate achievements, and level i
    /// (3 to 19) sits at i + 1, filling indexes 4 to 20.
    /// </summary>
    AchievementDescription[] a_all = new AchievementDescription[21];
    AchievementDescription[] a_level = new AchievementDescription[20];

    int remoteId = 0;
    /// <summary>
    /// Single bit derived from remoteId, used to mark which remote a local score or achievement has
    /// already been reported to.
    /// </summary>
    int remoteMask = 0;


    // Resources
    // ---------

    public const string R_DISCS = "Plastics";
    public const string R_WALLPAPER = "Wallpaper";
    public const string R_DOG = "Dog";




    /// <summary>
    /// Only achievement descriptions are built here because they need no platform; leaderboards
    /// wait for InitLocalPlatform, which supplies the storage they come from.
    /// </summary>
    public HanoiSocial() {
        for(int i=3; i<20; i++) {
            // Each level description is stored twice, in the flat list used for registration and
            // in the per-level array used by AddLevelScore, so both refer to the same object.
            a_all[i + 1] = a_level[i] = CreateLevelAchievementDescription(i);
        }
        a_demo = a_all[0] = new AchievementDescription(A_DEMO, "Mesmerised", icon, "You've watched the demo for 5 minutes.", "Watch intro demo for five minutes.", hidden: false, points: 5);
        a_1mps = a_all[1] = new AchievementDescription(A_1MPS, "One move per second", icon, "You've completed a level by clicking faster than one move per second", "Solve a level (5+) at rate of one move per second or faster.", hidden: false, points: 5);
        a_2mps = a_all[2] = new AchievementDescription(A_2MPS, "Two moves per second", icon, "You've completed a level by clicking faster than two move per second", "Solve a level (6+) at rate of two moves per second or faster.", hidden: false, points: 5);
        a_3mps = a_all[3] = new AchievementDescription(A_3MPS, "Three moves per second", icon, "You've completed a level by clicking faster than three move per second", "Solve a level (7+) at rate of three moves per second or faster.", hidden: false, points: 5);
    }


    /// <summary>
    /// Must run after the constructor and before LoadPlatform or any Add or Get method, since those
    /// read boards and achievements from the platform set here.
    /// </summary>
    public void InitLocalPlatform(XMLSocialPlatform platform) {
        this.localPlatform = platform;

        // Create leaderboards
        for(int i=3; i<20; i++) {
            // The level boards are created only after localPlatform is assigned, because
            // CreateLevelLeaderboard reads that field to fetch or create each board.
            l_all[i - 1] = l_level[i] = CreateLevelLeaderboard(i);
        }

        l_highscore = l_all[0] = localPlatform == null ? new XMLLeaderboard() : localPlatform.GetOrCreateLeaderboard(L_SCORE);
        l_highscore.id = L_SCORE;
        // The highscore board gets a fixed range of 0 and 209100, while the highest-level board
        // below gets 0 and 20.
        l_highscore.range = new Range(0, 209100);
        l_highscore.timeScope = TimeScope.AllTime;
        l_highscore.userScope = UserScope.FriendsOnly;
        l_highscore.title = "Highscore";
        l_highestLevel = l_all[1] = localPlatform == null ? new XMLLeaderboard() : localPlatform.GetOrCreateLeaderboard(L_HIGHLEVEL);
        l_highestLevel.id = L_HIGHLEVEL;
        l_highestLevel.range = new Range(0, 20);
        l_highestLevel.timeScope = TimeScope.AllTime;
        l_highestLevel.userScope = UserScope.FriendsOnly;
        l_highestLevel.title = "Highest Level";

        // Create achievements
        foreach (AchievementDescription desc in a_all) {
            XMLAchievementDescription achievement_description = platform.GetOrCreateAchievementDescription(desc.id);
            // Each description is created here so that it exists in local storage, with the
            // title, texts and points of the description beside it.
            achievement_description.ReadFrom(desc);
        }
    }


    // Use this method last in the constructor (local) to setup local persistency.
    public void LoadPlatform(XMLSocialPlatform platform) {
        // Every slot of l_all must already be filled by InitLocalPlatform, because each board is
        // handed to LoadScores; a failed load is only logged.
        this.localPlatform = platform;

        foreach(XMLLeaderboard lb in l_all) {
            // Each callback captures the lb of its own iteration, so the failure log names the
            // board that failed.
            platform.LoadScores(lb, delegate(bool success) {
                if(!success){
                    Debug.Log("Failed to load score " + lb.id);
                }
            });
        }
    }


    // Connect to a remote server and report local results.
    public void SetRemotePlatform(ISocialPlatform remote, bool autoSubmit = true, int remoteId = REMOTEID) {
        this.remotePlatform = remote;
        this.autoSubmitToRemote = autoSubmit;
        this.remoteId = remoteId;
        // Turns the remote id into a one-bit mask; for example, remoteId 1 gives mask 1 and
        // remoteId 2 gives mask 2.
        this.remoteMask = 1 << (remoteId - 1);

        Debug.Log("RemoteId = " + remoteId + ", RemoteMask = " + remoteMask);

        // The sync starts asynchronous loads on the remote, and the local platform is saved right
        // after the sync is started.
        if (autoSubmit && remotePlatform != null) {
            SyncToAndFromRemote(remotePlatform);
            localPlatform.Save();
        }
    }



    // Create a leaderboard based on title, range and timeScope etc.
    private XMLLeaderboard CreateLevelLeaderboard(int level) {
        // The board id comes from L_LEVELS by level number, so level must be between 3 and 20.
        string lbid = L_LEVELS[level];
        XMLLeaderboard lb =  localPlatform == null ? new XMLLeaderboard() : localPlatform.GetOrCreateLeaderboard(lbid);
        lb.id = lbid;
        // The second range value is level * (level - 2) * 100; for example, level 5 gives 5 * 3 *
        // 100 = 1500.
        lb.range = new Range(0, level * (level - 2) * 100);
        lb.timeScope = TimeScope.AllTime;
        lb.title = "Level " + level;
        lb.userScope = UserScope.FriendsOnly;
        return lb;
    }

    // Create a AchievementDescription based on achievement title and level etc.
    private AchievementDescription CreateLevelAchievementDescription(int level) {
        // Levels 15 and above are hidden achievements; points come from L_POINTS, so level must be
        // below 20.
        return new AchievementDescription(A_LEVELS[level], "Level " + level, icon, "Level " + level + " solved.", "Can you solve level " + level + "?", hidden: level >= 15, points: L_POINTS[level]);
    }


    /// <summary>
    /// Records a solved level in three steps: raise the highest-level board, raise this level's
    /// board, then complete the level's achievement. It returns true if either board was raised;
    /// the achievement step does not affect the result.
    /// </summary>
    public bool AddLevelScore(int level, int levelScore) {
        bool newScore = false;

        // Only levels 3 to 19 have boards and achievements; anything else changes nothing.
        if (level < 3 || level > 19) {
            return false;
        }

        XMLLeaderboard lb = l_level[level];

        {
            // The highest-level board stores the level number itself as its score; for example,
            // solving level 7 when 5 is recorded reports 7, while solving level 4 reports nothing.
            XMLLeaderboard lh = localPlatform.GetLeaderboard(L_HIGHLEVEL);
            IScore s = lh.localUserScore;
            if (s == null || s.value < level) {
                localPlatform.ReportScore(level, lh.id, delegate(bool ok) {
                    if(!ok) { Debug.Log("Failed to report highest level"); }
                });

                // Report highscore to remote server
                if (autoSubmitToRemote && remotePlatform != null) {
                    remotePlatform.ReportScore(level, lh.id, delegate(bool ok) {
                        // The remote bit is set on the board only after the remote confirms, so a
                        // later sync still retries unconfirmed reports.
                        if(ok) lh.ReportedToRemote(remoteMask);
                        Debug.Log(ok ? "Reported highest level to remote platform. " : "Failed to report highest level to remote platform. ");
                    });
                }

                newScore = true;
            }
        }

        {
            IScore s = lb.localUserScore;
            // Only a strictly higher score, or the first score, is reported; an equal score leaves
            // the board alone and does not set newScore.
            if (s == null || s.value < levelScore) {
                newScore = true;
                // Report new score to local server
                localPlatform.ReportScore(levelScore, lb.id, delegate(bool success) {
                    if (!success) { Debug.Log("Failed to report score " + lb.id); }
                });
                
                // Report highscore to remote server
                if(autoSubmitToRemote && remotePlatform != null) {
                    remotePlatform.ReportScore(levelScore, lb.id, delegate(bool ok) {
                        if (ok) lb.ReportedToRemote(remoteMask);
                        Debug.Log(ok ? "Reported level score to remote platform. " : "Failed to report level score to remote platform. ");
                    });
                }

            }
        }

        // The achievement is reported at 100 percent only while it is not yet complete, so solving
        // the same level again sends nothing.
        if (!HasAchievement(a_level[level].id)) {
            // Report new achievement for complete level. to local server
            localPlatform.ReportProgress(a_level[level].id, 100.0f, delegate(bool ok) {
                if (!ok) { Debug.Log("Failed to report achievement for level " + level); }
            });

            // Report new achievement for complete level. to remote server
            if (autoSubmitToRemote && remotePlatform != null) {
                remotePlatform.ReportProgress(a_level[level].id, 100.0f, delegate(bool ok) {
                    Debug.Log(ok ? "Reported level achievement to remote platform. " : "Failed to report level achievement to remote platform. ");
                });
            }
        }

        return newScore;
    }



    // Returns a score. If no score has been set it returns -1;
    public int GetLevelScore(int level) {
        // Accepts levels up to 20, unlike AddLevelScore, but -1 is also returned when the platform
        // has no such board, when the board is still loading, or when the local user has no score
        // yet.
        if (level < 3 || level > 20) {
            return -1;
        }
        XMLLeaderboard lb = localPlatform.GetLeaderboard(L_LEVELS[level]);
        if (lb == null) {
            return -1;
        }
        if (lb.loading) {
            return -1;
        }

        IScore s = lb.localUserScore;
        if (s == null) {
            return -1;
        }
        return (int)s.value;
    }

    /// <summary>
    /// Returns the level number stored on the highest-level board, or -1 before any level has been
    /// reported.
    /// </summary>
    public int GetHighestLevel() {
        XMLLeaderboard lb = localPlatform.GetLeaderboard(L_HIGHLEVEL);
        IScore s = lb.localUserScore;
        if (s == null) {
            return -1;
        }
        return (int)s.value;
    }



    /// <summary>
    /// Orders scores by value, lowest first, with equal values ranking equal; values are compared
    /// directly rather than subtracted, so no long-to-int overflow can occur.
    /// </summary>
    private class ScoreComparer : IComparer<IScore> {

        public int Compare(IScore x, IScore y) {
            if (x.value == y.value) {
                return 0;
            }
            if (x.value < y.value) {
                return -1;
            }
            return 1;
        }
    }


    // Updates the score if it's greater than existing score. Returns true if score was set.
    public bool AddHighScore(int score) {
        // When no score exists yet, any value is accepted and reported; otherwise, only a strictly
        // greater value is.
        XMLLeaderboard lb = localPlatform.GetLeaderboard(L_SCORE);
 
        {
            IScore s = lb.localUserScore;
            if(s == null || s.value < score) {
                localPlatform.ReportScore(score, lb.id, null);

                // Report karma to remote server
                if (autoSubmitToRemote && remotePlatform != null) {
                    // The remote bit is set only on a confirmed remote report; a failure is logged
                    // and leaves the board unmarked.
                    Action<bool> onReportScore = delegate (bool ok) {
                        if(ok) lb.ReportedToRemote(remoteMask);
                        if (!ok) { Debug.Log("Failed to report highscore to remote server"); }
                    };
                    remotePlatform.ReportScore(score, lb.id, onReportScore);
                }
                return true;
            }
        }
 
        return false;
    }

    public XMLAchievement GetAchievement(string id) {
        return localPlatform.GetAchievement(id);
    }
    public XMLAchievement GetOrCreateAchievement(string id) {
        return localPlatform.GetOrCreateAchievement(id);
    }


    /// <summary>
    /// Adds menu time to the demo achievement as a percentage of five minutes, and returns true
    /// once the running total reaches 100 percent.
    /// </summary>
    public bool AddMenuTime(int timeMs) {
        IAchievement achievement = GetOrCreateAchievement(A_DEMO);
        if (achievement.completed) {
            return false;
        }

        // Converts milliseconds to percent of 300000 ms; for example, 3000 ms gives 1.0 percent,
        // and 150000 ms gives 50 percent.
        double increment = timeMs * 100.0 / (5 * 60 * 1000);
        double completed = achievement.percentCompleted + increment;
        // Only the increment is sent to the local platform, while the remote below receives the
        // summed total, so the two reports use different amounts.
        localPlatform.ReportProgress(A_DEMO, increment, delegate (bool ok) {
            if (!ok) {
                Debug.Log("Failed to report progress " + A_DEMO);
            }
        });

        // Sync to Remote if completed and hasn't yet been reported to remote.
        if(completed >= 100.0 && autoSubmitToRemote && remotePlatform != null) {
            remotePlatform.ReportProgress(A_DEMO, completed, delegate(bool ok) {
                if(ok) {
                    ((XMLAchievement)achievement).ReportedToRemote(remoteMask);
                }
                if (!ok) {
                    Debug.Log("Failed to report progress to remote platform. " + A_DEMO);
                }
            });
        }

        return completed >= 100.0;
    }

    /// <summary>
    /// A missing achievement counts as not earned, so this never fails for an unknown id.
    /// </summary>
    public bool HasAchievement(string id) {
        IAchievement achievement = GetAchievement(id);
        return achievement != null && achievement.completed;
    }

    // Returns true if it was a newly completed achievement. Else false.
    public bool AddAchievement(string id) {
        // The achievement is created on demand, so any id can be passed; it returns false when the
        // achievement is already complete and reports nothing in that case.
        IAchievement achievement = GetOrCreateAchievement(id);
        if(!achievement.completed) {
            localPlatform.ReportProgress(id, 100.0, delegate (bool ok) {
                if (!ok) {
                    Debug.Log("Failed to report progress " + id);
                }
            });
            
            // Report karma to remote server
            if (autoSubmitToRemote && remotePlatform != null) {
                remotePlatform.ReportProgress(id, 100.0, delegate(bool ok) {
                    if (ok) {
                        ((XMLAchievement)achievement).ReportedToRemote(remoteMask);
                    }
                    Debug.Log(ok ? "Reported achievement to remote platform. " + id : "Failed to report progress to remote platform. " + id);
                });
            }

            return true;
        }
        
        return false;
    }

    public List<string> GetAchievements() {
        List<string> achievements = new List<string>();
        // Collects the ids of completed achievements only; partly completed ones, such as an
        // unfinished demo timer, are left out.
        foreach (XMLAchievement achievement in localPlatform.achievements) {
            if (achievement.completed) {
                achievements.Add(achievement.id);
            }
        }
        return achievements;
    }


    // Returns highscore. If no score has been set it returns -1;
    public int GetHighScore() {
        XMLLeaderboard lb = localPlatform.GetLeaderboard(L_SCORE);
        IScore s = lb.localUserScore;
        return s == null ? -1 : (int)s.value;
    }

    // Returns accumulated count of millis in demo menu.
    // Return -1 if not initialized with some value.
    // Count is 0 - 300_000 if > 300_00 then the achievement is completed!
    public int GetDemoTime() {
        IAchievement a = localPlatform.GetAchievement(A_DEMO);
        // Converts the stored percentage back to milliseconds of the five-minute target; for
        // example, 50 percent gives 150000.
        return a == null ? -1 : (int)((a.percentCompleted * 5 * 60 * 1000) / 100.0);
    }




    // Legacy Score Support based on PlayerPrefs,
    // ------------------------------------------

    // Loads legacy PlayerPref scores and setting before this version which used an internal storing system.
    // This method will return true if it found old legacy scores or false if it was empty.
    // If it returns true then it is recommended to delete old legacy scores. 
    // Use method DeleteLegacyScore to delete these and clean up the PlayerPreferences of these
    // keys ("HighScore", "Level3",..,"Level20");
    public bool LoadLegacyScore() {

        bool foundOne = false;
        // A missing key reads as -1, and only values above zero count as found; the highscore is
        // passed to AddHighScore whatever its value, so -1 is reported when there is no prior
        // score.
        int highscore = PlayerPrefs.GetInt("HighScore", -1); foundOne |= highscore > 0;
        AddHighScore(highscore);
        // The loop reads keys Level3 to Level19; only positive scores are forwarded, and they go
        // through AddLevelScore, so they also update the highest level and achievements, and may
        // reach the remote.
        for (int i = 3; i < 20; i++) {
            string key = "Level" + i;
            int levelScore = PlayerPrefs.GetInt(key, -1); foundOne |= levelScore > 0;
            if (levelScore > 0) {
                AddLevelScore(i, levelScore);
            }
        }
        return foundOne;
    }

    /// <summary>
    /// Removes the same keys that LoadLegacyScore reads, plus HighScore; call it after a load that
    /// returned true, so no legacy values are lost.
    /// </summary>
    public void DeleteLegacyScore() {
        for (int i = 3; i < 20; i++) {
            string key = "Level" + i;
            PlayerPrefs.DeleteKey(key);
        }
        PlayerPrefs.DeleteKey("HighScore");
    }

    

    // Update local scores from remote server.
    public void SyncFromRemote(ISocialPlatform remote) {

        // Update Local Achievements
        remote.LoadAchievements(delegate(IAchievement[] acs) {
            if (acs == null) {
                Debug.Log("Failed to load achievements.");
                return;
            }

            foreach(IAchievement remoteAchievement in acs) {
                string achievementId = remoteAchievement.id;
                XMLAchievement localAchievement = localPlatform.GetOrCreateAchievement(achievementId);
                if(localAchievement.percentCompleted < remoteAchievement.percentCompleted) {
                    // The gap is what gets reported, so local progress lands on the remote value;
                    // for example, local 40 and remote 100 reports 60.
                    double progress = (remoteAchievement.percentCompleted - localAchievement.percentCompleted);
                    localPlatform.ReportProgress(achievementId, progress, delegate(bool ok) {
                        if (!ok) {
                            Debug.Log("Failed to report progress " + achievementId);
                        }
                    });
                    localAchievement.lastReportedDate = remoteAchievement.lastReportedDate;
                }
            }
        });

        // Update Local Scores
        foreach (XMLLeaderboard lb in localPlatform.leaderboards) {
            lb.LoadScores(null);
            remote.LoadScores(lb.id, delegate(IScore[] remoteScores) {
                if(remoteScores == null) {
                    Debug.Log("Failed to load remotes scores for " + lb.id);
                    return;
                }
                foreach(IScore score in remoteScores) {
                    lb.ReportScore(score.userID, score);
                }
                lb.LoadScores(null);
            });
        }
    }

    
    // Synchronizes local platform with remote.
    // Must be done when there are things to report.
    public void SyncToAndFromRemote(ISocialPlatform remote) {

        // Load remote achievements
        remote.LoadAchievements(delegate(IAchievement[] acs) {

            if (acs == null) {
                Debug.Log("Failed to remote load achievements.");
                return;
            }

            // Indexes the remote achievements by id so each local achievement can look up its
            // remote counterpart.
            Hashtable remote_table = new Hashtable();
            foreach (IAchievement a in acs) {
                remote_table[a.id] = a;
            }

            Debug.Log("Local Achievements " + XMLSocialPlatform.ListToString(localPlatform.achievements));

            // for each local achievement that isn't reported to remote, if missing on remote then report it and mark report as done.
            // if differs from remote, then update achievement.
            foreach (XMLAchievement la in localPlatform.achievements) {
                Action<bool> onReport = delegate(bool ok) {
                    if (ok){
                        la.ReportedToRemote(remoteMask);
                        Debug.Log("Reported achievement to remote platform. LocalAchievemet=" + la);
                    }
                    if (!ok) {
                        Debug.Log("Failed to report achievement to remote platform.");
                    }
                };

                IAchievement ra = remote_table[la.id] as IAchievement;
                Debug.Log("Local Achievement " + la + " and remote equivalent=" + ra);
                if (!la.IsReportedToRemote(remoteMask) && ra == null) {   // local only, report to remote server!
                    remotePlatform.ReportProgress(la.id, la.percentCompleted, onReport);
                }
                else if(ra != null && !la.IsReportedToRemote(remoteMask) && ra.percentCompleted < la.percentCompleted) {
                    // For example, local 60 and remote 40 sends 20, so the remote reaches 60;
                    // remote 80 and local 60 instead adds 20 locally in the next branch.
                    remotePlatform.ReportProgress(la.id, (la.percentCompleted - ra.percentCompleted), onReport);
                }
                else if(ra != null && ra.percentCompleted > la.percentCompleted) {
                    localPlatform.ReportProgress(la.id, (ra.percentCompleted - la.percentCompleted), null);
                }
            }
        });

        // Load remote scores
        foreach (XMLLeaderboard lb in localPlatform.leaderboards) {
            lb.LoadScores(null); // Reload local scores into leaderboard for debug output.
            remote.LoadScores(lb.id, delegate(IScore[] scores) {
            
                Action<bool> onReport = delegate (bool ok) {
                    if (ok) { lb.ReportedToRemote(remoteMask); Debug.Log("Reported Score to remote platform. localScore=" + lb.localUserScore); }
                    if (!ok) { Debug.Log("Failed to report score to remote platform."); }
                };
                
                // Remote leaderboard doesn't supports sending scores.
                // This case is applicable for GameCenter def. leaderboard. 
                if (scores == null) {
                    Debug.Log("SyncRemote Leaderboard " + lb.title + ", Remote doesn't support scores.");
                    if(lb.localUserScore != null && lb.localUserScore.value > 0 && !lb.IsReportedToRemote(remoteMask)) {
                        Debug.Log("Sync leaderboard " + lb.title + " : Reporting (unknown) score " + lb.localUserScore);
                        remotePlatform.ReportScore(lb.localUserScore.value, lb.id, onReport);
                    }
                    return;
                }
                
                Debug.Log("SyncRemote Leaderboard " + lb.title + ", LocalScore=" + (lb.localUserScore == null ? "null" : lb.ToString()) + ", OnLoadScore: " + XMLSocialPlatform.ArrayToString(scores));

                // The user's remote best is matched by either the remote's user id or the id on
                // the local score, with the local platform's user as the fallback for both.
                string remoteUser = remote.localUser == null ? localPlatform.localUser.id : remote.localUser.id;
                string localUser = lb.localUserScore == null ? localPlatform.localUser.id : lb.localUserScore.userID;
                long remoteUsersScore = -1;

                foreach (IScore remote_score in scores) {
                    // Entries with an empty user id are never counted as the user's own, but they
                    // still go into the table below.
                    if(remote_score.userID != string.Empty) {
                        if (remote_score.userID == remoteUser || remote_score.userID == localUser) {
                            if (remote_score.value > remoteUsersScore) {
                                remoteUsersScore = remote_score.value;
                            }
                        }
                    }

                    // Update highscore table
                    XMLScore xs = lb.table[remote_score.userID] as XMLScore;
                    // The merged table keeps the higher value per user; for example, a local 300
                    // and a remote 500 for the same user leaves 500.
                    if (xs == null || xs.value < remote_score.value) {
                        lb.table[remote_score.userID] = XMLScore.CopyFrom(remote_score);
                    }
                }

                long hasScore = lb.localUserScore == null ? -1 : lb.localUserScore.value;
                // For example, a remote best of 300 with a local 200 raises the local score to
                // 300, while a local 400 with a remote 300 sends 400 if it is not yet marked;
                // equal values do nothing.
                if (remoteUsersScore > hasScore && remoteUsersScore > 0) {
                    Debug.Log("Sync leaderboard " + lb.title + " : Updating local score " + remoteUsersScore);
                    localPlatform.ReportScore(remoteUsersScore, lb.id, null); // nop, current score is updated by lb.LoadScore, but we want a report to file.
                }
                else if(hasScore > remoteUsersScore && hasScore > 0 && !lb.IsReportedToRemote(remoteMask)) {
                    Debug.Log("Sync leaderboard " + lb.title + " : Reporting new score " + hasScore);
                    remotePlatform.ReportScore(hasScore, lb.id, onReport);
                }
                lb.LoadScores(null);
            });
        }
    }
}
