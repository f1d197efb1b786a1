/*
 * Keeps the player's saved progress in static members backed by PlayerPrefs: login days,
 * experience and level templates, skins, gold, tips, level index, best time and player name. Init,
 * called by Inst on first use, runs Login and then InitInfo once, loading stored values into the
 * statics; most setters and Add/Use methods write back to PlayerPrefs right away. Milestones in
 * login count, level index and unlocked skins are reported as platform achievements through
 * SendReach, which marks a PlayerPrefs flag only when the report succeeds, so unreported
 * milestones are tried again at the next check. GameCenterLoadScores and ScoresLoaded adopt the
 * platform user name and pull a higher leaderboard score back into local experience.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SocialPlatforms;

public class GameArchives
{
    /// <summary>
    /// Backing field for Inst; the instance holds no state of its own, as all data lives in static
    /// members.
    /// </summary>
    private static GameArchives _gamearchives = null;
    public static GameArchives Inst
    {
        // First access creates the instance and runs Init, which loads saved data; later accesses
        // return the same object.
        get { if (_gamearchives == null) { _gamearchives = new GameArchives(); Init(); } return _gamearchives; }
    }

    #region ======GameTimer======
    public static System.DateTime s_start_game_time = System.DateTime.Now;
    public static System.DateTime s_end_game_time = System.DateTime.Now;
    public static System.DateTime s_last_show_ads_time = System.DateTime.Now;
    public static System.DateTime s_game_time = System.DateTime.Now;

    public static int t_page_table_now = 0;
    public static string t_play_map_key = "";
    public static float s_bullet_speed = 10.0f;

    public static float s_vertical_spacing = 1.2f;//pop的间距;  小关卡的时候 设置的大一些

    #endregion ===================

    #region ======MapDataCollect======

    public static Dictionary<string, int> Dic_GroupMaxPassLevel = new Dictionary<string, int>();//key,groupmax

    /// <summary>
    /// Per-map statistics; Dic_MapDataCollect groups them by page item id and then by map key.
    /// </summary>
    public class MapDataCollect
    {
        public int Garde; //评级
        public float DrawLength;//划线长度 绘制比例
        public int PlayCount;//玩的总次数
        public int Pass;        //通过次数
        public int ThreeStarPass;//3星通过次数

        public MapDataCollect(int garde, float drawlength,int playcount,int pass,int three)
        {
            Garde = garde;
            DrawLength = drawlength;
            PlayCount = playcount;
            Pass = pass;
            ThreeStarPass = three;
        }

        public string GetV6()
        {
            // Formats the pass and three-star counts as "pass;three", turning negatives into 0:
            // Pass -1 and ThreeStarPass 4 give "0;4".
            return (((this.Pass <= 0) ? 0 : this.Pass) + ";" + ((this.ThreeStarPass <= 0) ? 0 : this.ThreeStarPass));
        }
    }
    #endregion ================
    public static Dictionary<int, Dictionary<string, MapDataCollect>> Dic_MapDataCollect = new Dictionary<int, Dictionary<string, MapDataCollect>>();//pageitemid,key,MapDataCollect

    public static bool IsChangeName = false;
    #region =====Info======
    public static void Init()
    {
        // The isInit guard makes Login and InitInfo run once per process, so the login-day count
        // is raised at most once per launch even if Init is called again.
        if (!isInit)
        {
            isInit = true;
            Login();
            InitInfo();
        }
    }

    public static int LoginTimes
    {
        get;
        private set;
    }

    public static int OnLineGameTimes
    {
        get;
        set;
    }

    private static string sPlayerName = "";
    public static string PlayerName
    {
        get { return sPlayerName; }
        set
        {
            // Only a change away from a non-empty name counts as a rename; the first assignment,
            // made while sPlayerName is still empty, just stores the name. The flag is persisted
            // so it survives restarts.
            if (sPlayerName != value && sPlayerName != "")
            {
                IsChangeName = true;
                PlayerPrefs.SetInt("GA-IsChangeName", 1);
            }
            sPlayerName = value;
            PlayerPrefs.SetString("GA-PlayerName", sPlayerName);
            PlayerPrefs.Save();
        }
    }

    private static void Login()
    {
        // LoginTimes counts distinct calendar days with a launch, not consecutive days.
        LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
        // Year, month and day are joined without zero padding; the value is only compared for
        // equality with the stored one, so any change of local date counts as a new day.
        string date = string.Format("{0}-{1}-{2}", System.DateTime.Now.Year,System.DateTime.Now.Month,System.DateTime.Now.Day);
        if (date != PlayerPrefs.GetString("GA-LastLoginDate", ""))
        {
            LoginTimes += 1;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString("GA-LastLoginDate", date);
            PlayerPrefs.Save();
            // This check does not return, so a still-unreported gameStart01 is retried alongside
            // the login milestones below.
            if (LoginTimes >= 1 && PlayerPrefs.GetInt("GA-ReachgameStart01", 0) == 0)
            {
                SendReach("gameStart01", "GA-ReachgameStart01");
            }
            // Each login milestone returns after reporting, so at most one of them is sent per new
            // day, lowest unreported first: with LoginTimes 7 and none flagged, login01 goes out
            // today and login02 on the next new day.
            if (LoginTimes >= 2 && PlayerPrefs.GetInt("GA-ReachLoginTimes_2", 0) == 0)
            {
                SendReach("login01", "GA-ReachLoginTimes_2");
                return;
            }
            if (LoginTimes >= 3 && PlayerPrefs.GetInt("GA-ReachLoginTimes_3", 0) == 0)
            {
                SendReach("login02", "GA-ReachLoginTimes_3");
                return;
            }
            if (LoginTimes >= 7 && PlayerPrefs.GetInt("GA-ReachLoginTimes_7", 0) == 0)
            {
                SendReach("login03", "GA-ReachLoginTimes_7");
                return;
            }
        }
    }

    static bool isInit = false;
    private static void InitInfo()
    {
        // PlayerExp is loaded first because GetExpTemp and UpdateUnclock below read it.
        PlayerExp = PlayerPrefs.GetInt("GA-PlayerExp", 0);
        // IsChangeName is restored before PlayerName is assigned; since sPlayerName is still empty
        // here, that assignment never sets the rename flag.
        IsChangeName = PlayerPrefs.GetInt("GA-IsChangeName", 0) != 0;
        // The default is GameCenterName, a random "Player" name until platform login replaces it;
        // the setter saves whatever is chosen, so the same name is kept on later launches.
        PlayerName = PlayerPrefs.GetString("GA-PlayerName", GameCenterName);
        PlayerExpTemp = GetExpTemp();
        UpdateUnclock();
        // "1001" is the default model and is marked unlocked on every load.
        PlayerModel = PlayerPrefs.GetString("GA-PlayerModel", "1001");
        PlayerPrefs.SetInt("GA-Unlock-1001", 1);
        
        
        // The best time is stored as a tick count in a string; "0" means no time recorded yet.
        PlayerFastestTime = TimeSpan.FromTicks(Int64.Parse(PlayerPrefs.GetString("GA-PlayerFastestTime", "0")));


        // Assigning through the GoldCount and TipsCount setters writes the values back and saves
        // PlayerPrefs.
        GoldCount = PlayerPrefs.GetInt("GA-GoldCount", 0);
        TipsCount = PlayerPrefs.GetInt("GA-TipsCount", 0);
    }

    public static TimeSpan PlayerFastestTime
    {
        get;
        set;
    }

    /// <summary>
    /// Records time when it beats the stored best or no best exists (zero ticks), and returns
    /// whether it did: with 90 s stored, 85 s is kept and returns true, while 95 s returns false.
    /// </summary>
    public static bool SetPlayerGameNewTime(TimeSpan time)
    {
        if (PlayerFastestTime.Ticks > time.Ticks || PlayerFastestTime.Ticks == 0)
        {
            PlayerFastestTime = time;
            PlayerPrefs.SetString("GA-PlayerFastestTime", PlayerFastestTime.Ticks.ToString());
            return true;
        }
        return false;
    }

    private void OnClickNoAds()
    {
    }

    public static int PlayerExp
    {
        get; set;
    }
    public static ExpTemplate PlayerExpTemp { get; set; }

    private static List<ExpTemplate> lis_ExpTemplate = ExpTemplate.Lis();

    /// <summary>
    /// Returns how many levels the gain crossed. The new total is saved and, where leaderboards are
    /// supported, reported to the same leaderboard ScoresLoaded reads back.
    /// </summary>
    public static int AddExp(int exp)
    {
        PlayerExp += exp;
        PlayerPrefs.SetInt("GA-PlayerExp", PlayerExp);
        PlayerPrefs.Save();
        if (GameApplication.Instance.leaderboardSupported)
        {
            GameApplication.Instance.ReportScoreToLeaderboard(PlayerExp, "grp.BombPartyScore");
        }


        ExpTemplate temp = GetExpTemp();
        int addlevel = 0;
        // Levels crossed are the templates whose Level is above the old one and at most the new
        // one: going from Level 2 to Level 4 counts Levels 3 and 4 and returns 2, passing each
        // one's UnclockGift to UnclockObjectives if it has a GiftIcon. While PlayerExpTemp is
        // null, nothing is counted and it stays null.
        if (PlayerExpTemp != null && temp.key != PlayerExpTemp.key)
        {
            List<ExpTemplate> lis = ExpTemplate.Lis();
            for (int i = 0; i < lis.Count; i++)
            {
                if (lis[i].Level > PlayerExpTemp.Level && lis[i].Level <= temp.Level)
                {
                    addlevel += 1;
                    if (lis[i].GiftIcon != "")
                    {
                        UnclockObjectives(lis[i].GiftIcon, lis[i].UnclockGift);
                    }
                }
            }
            PlayerExpTemp = temp;
        }
        return addlevel;
    }

    /// <summary>
    /// Walks the templates in list order and returns the first whose MaxExp is above PlayerExp, or
    /// the last one when none is; the list must not be empty. With MaxExp 100, 250, 500, an exp of
    /// 120 gives the second template and 600 gives the third.
    /// </summary>
    public static ExpTemplate GetExpTemp()
    {
        List<ExpTemplate> lis = ExpTemplate.Lis();
        ExpTemplate min = lis[0];
        for (int i = 0; i < lis.Count; i++)
        {
            if (PlayerExp >= lis[i].MaxExp && i != lis.Count - 1)
            {
                min = lis[i];
            }
            else
            {
                min = lis[i];
                break;
            }
        }
        return min;
    }

    /// <summary>
    /// Gives the fraction of the way from the last MaxExp reached to the next one, using the
    /// template list cached at type load. With MaxExp 100, 250, 500, 1000 and 175 exp, it is (175 -
    /// 100) / (250 - 100) = 0.5; once the second-to-last MaxExp (500 here) is reached it returns 1.
    /// </summary>
    public static float GetExpProgress()
    {
        int curexp = 0;
        float progress = 0;
        for (int i = 0; i < lis_ExpTemplate.Count; i++)
        {
            if (PlayerExp >= lis_ExpTemplate[i].MaxExp)
            {
                curexp = lis_ExpTemplate[i].MaxExp;
                if (i == lis_ExpTemplate.Count - 2)
                {
                    return 1;
                }
            }
            else
            {
                progress = (PlayerExp - curexp * 1.0f) / (lis_ExpTemplate[i].MaxExp - curexp * 1.0f);
                break;
            }
        }

        return progress;
    }

    /// <summary>
    /// Holds a type code, an icon and a key for one unlockable item.
    /// </summary>
    public class UnclockData
    {

        public int UnclockType = -1;
        public string UnclockKey = "";

        public string UnclockIcon = "";


        public UnclockData(int type, string icon, string key)
        {
            UnclockType = type;
            UnclockIcon = icon;
            UnclockKey = key;
        }

    }
    public static List<UnclockData> Lis_UnclockData = new List<UnclockData>();

    /// <summary>
    /// Reads str_data as comma-separated entries taken two at a time, so each even index holds a
    /// type code; with fewer than two entries no pair is read.
    /// </summary>
    public static void UnclockObjectives(string icon, string str_data)
    {
        string[] arrat_data = str_data.Split(',');
        if (arrat_data.Length >= 2)
        {
            for (int i = 0; i < arrat_data.Length; i += 2)
            {
                string type = arrat_data[i];
                switch (type)
                {
                    case "1":
                        break;
                    case "2":
                        break;
                    case "3":
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only a stored value of exactly 1 under the "UnClock-" prefix counts; this prefix is separate
    /// from the "GA-Unlock-" keys used for models.
    /// </summary>
    public static bool IsUnclockObj(string key)
    {
        if (PlayerPrefs.GetInt("UnClock-" + key, 0) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the level templates that carry a GiftIcon and reads their UnclockGift in the same
    /// paired format as UnclockObjectives. InitInfo and ScoresLoaded call it after PlayerExp is
    /// set.
    /// </summary>
    public static void UpdateUnclock()
    {
        List<ExpTemplate> lis = ExpTemplate.Lis();

        for (int i = 0; i < lis.Count; i++)
        {
            if (lis[i].Level <= PlayerExp && lis[i].GiftIcon != "")
            {
                string[] arrat_data = lis[i].UnclockGift.Split(',');

                if (arrat_data.Length >= 2)
                {
                    for (int i_a = 0; i_a < arrat_data.Length; i_a += 2)
                    {
                        string type = arrat_data[i_a];
                        switch (type)
                        {
                            case "1":
                                break;
                            case "2":
                                break;
                            case "3":
                                break;
                        }
                    }
                }
            }
        }
    }

    #endregion ==============

    #region ======Model======   
    public static string PlayerModel
    {
        get;
        set;
    }

    /// <summary>
    /// The GA-ChangeModel flag records that the player picked a model other than the current one at
    /// least once; the choice itself is saved on every call.
    /// </summary>
    public static void SetSelectModel(string key)
    {
        if (PlayerModel != key)
        {
            if (PlayerPrefs.GetInt("GA-ChangeModel", 0) == 0)
            {
                PlayerPrefs.SetInt("GA-ChangeModel", 1);
            }
        }
        PlayerModel = key;
        PlayerPrefs.SetString("GA-PlayerModel", key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Any nonzero stored value counts as unlocked.
    /// </summary>
    public static bool IsUnlockModel(string key)
    {
        if (PlayerPrefs.GetInt("GA-Unlock-" + key, 0) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns whether the skin can be had; only when isShop is true is it also unlocked and paid
    /// for, so false lets callers check eligibility without side effects. Price is checked before
    /// AdsTimes, so a skin with both is bought with gold, and a skin with neither is free.
    /// </summary>
    public static bool UnlockModel(string key, bool isShop = true)
    {
        var temp = SkinTemplate.Tem(key);
        if (temp.Price != 0)
        {
            if (GoldCount >= temp.Price)
            {
                if (isShop)
                {
                    PlayerPrefs.SetInt("GA-Unlock-" + key, 1);
                    PlayerPrefs.Save();

                    // The unlock flag is saved before gold is taken; UseGold saves again through
                    // the GoldCount setter.
                    GameArchives.UseGold(temp.Price);

                    UnclokReach();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (temp.AdsTimes != 0)
        {
            // The ad count is read per skin from "GA-AdsTimes" plus the key, a different entry
            // from the shared counter AddAdsTimes changes.
            if (PlayerPrefs.GetInt("GA-AdsTimes" + key, 0) >= temp.AdsTimes)
            {
                if (isShop)
                {
                    PlayerPrefs.SetInt("GA-Unlock-" + key, 1);
                    PlayerPrefs.Save();

                    UnclokReach();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Free skins are unlocked without calling UnclokReach.
            if (isShop)
            {
                PlayerPrefs.SetInt("GA-Unlock-" + key, 1);
                PlayerPrefs.Save();
            }
            return true;
        }
    }

    /// <summary>
    /// Counts unlocked skins and reports a collector achievement only when the count is exactly 3
    /// or exactly 8, so a call made at any other count reports nothing. The 8-skin milestone uses
    /// the flag key ending in _7.
    /// </summary>
    public static void UnclokReach()
    {
        int haveNum = 0;
        List<SkinTemplate> lis_skin = SkinTemplate.Lis();
        for (int i = 0; i < lis_skin.Count; i++)
        {

            if (IsUnlockModel(lis_skin[i].key))
            {
                haveNum++;
            }
        }
        if (haveNum == 3 && PlayerPrefs.GetInt("GA-ReachModel_3", 0) == 0)
        {
            SendReach("Collector01", "GA-ReachModel_3");
        }
        else if (haveNum == 8 && PlayerPrefs.GetInt("GA-ReachModel_7", 0) == 0)
        {
            SendReach("Collector02", "GA-ReachModel_7");
            return;
        }
    }

    public static Material PlayerMaterial//model color
    {
        get;
        set;
    }

    #endregion ===========

    #region ======Hook======
    public static int TipsContinuousFailureCount
    {
        get;
        set;
    }
    #endregion

    #region ======GameResurrection======
    public static SpriteRenderer sSpriteRenderer { get; set; }
    #endregion


    #region ======Gold======

    /// <summary>
    /// Like GoldCount and TipsCount, each assignment writes the value to PlayerPrefs and saves at
    /// once.
    /// </summary>
    public static int TipsUseTimes
    {
        get { return sTipsUseTimes; }
        set
        {
            sTipsUseTimes = value;
            PlayerPrefs.SetInt("GA-TipsUseTimes", sTipsUseTimes);
            PlayerPrefs.Save();
        }
    }
    static int sTipsUseTimes = 0;
    public static int RestartUseTimes
    {
        get { return sRestartUseTimes; }
        set
        {
            sRestartUseTimes = value;
            PlayerPrefs.SetInt("GA-RestartUseTimes", sRestartUseTimes);
            PlayerPrefs.Save();
        }
    }
    static int sRestartUseTimes = 0;
    public static int GoldCount
    {
        get { return sGoldCount; }
        set
        {
            sGoldCount = value;
            PlayerPrefs.SetInt("GA-GoldCount", sGoldCount);
            PlayerPrefs.Save();
        }
    }
    static int sGoldCount = 0;

    private static int mComboCount = 0;

    /// <summary>
    /// ComboCount stays in memory only and starts at 0 on each launch.
    /// </summary>
    public static int ComboCount
    {
        get { return mComboCount; }
        set { mComboCount = value; }
    }

    public static int TipsCount
    {
        get { return sTipsCount; }
        set
        {
            sTipsCount = value;
            PlayerPrefs.SetInt("GA-TipsCount", sTipsCount);
            PlayerPrefs.Save();
        }
    }
    static int sTipsCount = 0;
    #endregion

    #region ======Ads======
    #region ======AppPackage======
    public static bool IsAndroidPackage()
    {
        return true;
    }

    public static bool IsDomesticAdChannel()
    {
        return false;
    }

    public static bool IsTestFlightPackage()
    {
        return false;
    }

    #endregion ======================
    #endregion

    #region =====GamePlay======

    /// <summary>
    /// Read from PlayerPrefs on every access, with 1 as the starting level; the setter does
    /// nothing, so AddLevelIndex is the only way it changes.
    /// </summary>
    public static int LevelIndex
    {
        get
        {
            return PlayerPrefs.GetInt("GA-LevelIndex", 1);
        }
        private set
        {

        }
    }
    /// <summary>
    /// Raises and saves the level, reports it to the "Ranking01" leaderboard where supported, then
    /// checks milestones.
    /// </summary>
    public static void AddLevelIndex()
    {
        int levelIndex = PlayerPrefs.GetInt("GA-LevelIndex", 1);
        levelIndex += 1;
        PlayerPrefs.SetInt("GA-LevelIndex", levelIndex);
        PlayerPrefs.Save();
        if (GameApplication.Instance.leaderboardSupported)
        {
            GameApplication.Instance.ReportScoreToLeaderboard(levelIndex, "Ranking01");
        }

        // The else-if chain reports at most one milestone per call, the lowest one not yet
        // flagged: at level 31 with arrive01 unflagged, arrive01 is sent now and arrive02 waits
        // for a later call.
        if (levelIndex >= 10 && PlayerPrefs.GetInt("GA-Reachlevel_10", 0) == 0)
        {
            SendReach("arrive01", "GA-Reachlevel_10");
        }
        else if (levelIndex >= 30 && PlayerPrefs.GetInt("GA-Reachlevel_30", 0) == 0)
        {
            SendReach("arrive02", "GA-Reachlevel_30");
        }
        else if (levelIndex >= 50 && PlayerPrefs.GetInt("GA-Reachlevel_50", 0) == 0)
        {
            SendReach("arrive03", "GA-Reachlevel_50");
        }
        else if (levelIndex >= 100 && PlayerPrefs.GetInt("GA-Reachlevel_100", 0) == 0)
        {
            SendReach("arrive04", "GA-Reachlevel_100");
        }
        else if (levelIndex >= 200 && PlayerPrefs.GetInt("GA-Reachlevel_200", 0) == 0)
        {
            SendReach("arrive05", "GA-Reachlevel_200");
        }
        else if (levelIndex >= 500 && PlayerPrefs.GetInt("GA-Reachlevel_500", 0) == 0)
        {
            SendReach("arrive06", "GA-Reachlevel_500");
        }
        else if (levelIndex >= 1000 && PlayerPrefs.GetInt("GA-Reachlevel_1000", 0) == 0)
        {
            SendReach("arrive07", "GA-Reachlevel_1000");
        }

    }


    /// <summary>
    /// Changes the one shared "GA-AdsTimes" counter and saves; UseAdsTimes below subtracts from the
    /// same entry.
    /// </summary>
    public static void AddAdsTimes(int count)
    {
        int adstimes = PlayerPrefs.GetInt("GA-AdsTimes", 0);
        adstimes += count;
        PlayerPrefs.SetInt("GA-AdsTimes", adstimes);
        PlayerPrefs.Save();
    }

    public static void UseAdsTimes(int count)
    {
        int adstimes = PlayerPrefs.GetInt("GA-AdsTimes", 0);
        adstimes -= count;
        PlayerPrefs.SetInt("GA-AdsTimes", adstimes);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Goes through the GoldCount setter, so the new total is saved at once; UseGold does the same
    /// and does not check the balance, which UnlockModel checks before calling it.
    /// </summary>
    public static void AddGold(int count)
    {
        GoldCount += count;
    }

    public static void UseGold(int count)
    {
        GoldCount -= count;
    }


    #endregion =============

    #region ======GameCenter======

    /// <summary>
    /// Starts as "Player" plus a random number from 500 to 9998 and serves as the default
    /// PlayerName until platform login supplies the real user name.
    /// </summary>
    public static string GameCenterName
    {
        get;
        set;
    } = "Player" + UnityEngine.Random.Range(500, 9999);

    public static string GameCenterID
    {
        get;
        set;
    } = "";

    public static int GameCenterRank
    {
        get;
        set;
    } = -1;
    public static string GameCenterFormattedValue
    {
        get;
        set;
    } = "0";
    /// <summary>
    /// Leaderboard created in GameCenterLoadScores and read in ScoresLoaded once its scores have
    /// loaded.
    /// </summary>
    public static ILeaderboard gc_highscores;

    public static bool IsLogingGameCenter = false;

    /// <summary>
    /// Takes the platform login result. On success it adopts the user's name and id, replaces
    /// PlayerName unless the player renamed themselves, and starts loading the "grp.BombPartyScore"
    /// leaderboard, the one AddExp reports to.
    /// </summary>
    public static void GameCenterLoadScores(bool success)
    {
        IsLogingGameCenter = success;
        if (success)
        {
            GameCenterName = Social.localUser.userName;
            GameCenterID = Social.localUser.id;
            // Adopting the platform name is not a rename, so it is set as a first name.
            if (!IsChangeName)
            {
                sPlayerName = "";
                PlayerName = GameCenterName;
            }
            gc_highscores = Social.CreateLeaderboard();
            gc_highscores.id = "grp.BombPartyScore";
            gc_highscores.LoadScores(ScoresLoaded);
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    /// <summary>
    /// Callback for LoadScores; it keeps the local user's rank and formatted score.
    /// </summary>
    static void ScoresLoaded(bool success)
    {
        if (success)
        {
            GameCenterRank = gc_highscores.localUserScore.rank;
            GameCenterFormattedValue = gc_highscores.localUserScore.formattedValue;
            Debug.Log("---1----" + GameCenterName + "   " + GameCenterRank + " " + GameCenterFormattedValue + "\n");
            int score = 0;
            // Thousands separators are removed before parsing, so "1,234" becomes 1234; a value
            // that fails to parse leaves score at 0, which changes nothing below.
            int.TryParse(GameCenterFormattedValue.Replace(",", ""), out score);
            // Local experience is only raised, never lowered; templates and unlocks are
            // recomputed, without the level-up gifts AddExp hands out.
            if (PlayerExp < score)
            {
                PlayerExp = score;
                PlayerPrefs.SetInt("GA-PlayerExp", PlayerExp);
                PlayerExpTemp = GetExpTemp();
                UpdateUnclock();
            }

            // The user ids of the loaded entries are collected so their profiles can be requested;
            // the profiles and the score text are only written to the log.
            string[] userids = new string[gc_highscores.scores.Length];
            string scoreText = "Highscores:\n";
            int index = 0;
            foreach (var entry in gc_highscores.scores)
            {
                scoreText += "\t" + entry.userID + " " + entry.formattedValue + " " + entry.date + "\n";
                Debug.Log("---2---" + scoreText);
                userids[index] = entry.userID;
                index++;
            }
            Social.LoadUsers(userids, (IUserProfile[] Users) =>
            {
                for (int i = 0; i < Users.Length; i++)
                {
                    Debug.Log("---Name--" + Users[i].userName);
                }
            });

        }
        else
        {
            Debug.Log("-----No scores loaded");
        }
    }
    #endregion =============

    #region ======GameCenter Reach======
    /// <summary>
    /// Reports an achievement as 100% complete only when leaderboards are supported and the local
    /// user is signed in. playerkey is set to 1 only in the success callback, so a failed or
    /// skipped report leaves the flag at 0 and the caller's milestone check retries it on a later
    /// trigger.
    /// </summary>
    public static void SendReach(string stage, string playerkey)
    {
        if (GameApplication.Instance.leaderboardSupported)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(stage, 100.0f, (bool success) =>
                {
                    if (success)
                    {
                        PlayerPrefs.SetInt(playerkey, 1);
                    }
                });
            }
            else
            {
                Debug.Log("Failed to authenticate : finishStage" + stage);
            }
        }
    }

    #endregion
}
