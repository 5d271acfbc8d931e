/*
 * Keeps the player's progress, records and preferences in one GameStatsData object and stores it
 * as XML in a storage container. LoadData reads the save file; when the file is missing or can't
 * be read, it builds fresh data from the level manager's levels and writes it straight back. With
 * no connected device it builds fresh data and writes nothing. SetLevelStats records a finished
 * level into that level's best and into the running game totals, and SetGameCompletedStats turns
 * those totals into the game best. Level and area numbers are 1-based and become list indices by
 * subtracting one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Holds kill counts per enemy type; instances are stored as per-level bests, game bests and
    /// running totals.
    /// </summary>
    public class KillStats
    {
        public int basic = 0;
        public int jitter = 0;
        public int bipolar = 0;
        public int shoot = 0;
        public int regenerate = 0;
        public int teleport = 0;
        public int boss = 0;
        public int finalBoss = 0;

        public KillStats()
        {
            // initialize all kill stats
            basic = 0;
            jitter = 0;
            bipolar = 0;
            shoot = 0;
            regenerate = 0;
            teleport = 0;
            boss = 0;
            finalBoss = 0;
        }

        /// <summary>
        /// Adds field by field into a new instance and leaves both operands unchanged, so `+=`
        /// rebinds the target to a new object.
        /// </summary>
        public static KillStats operator +(KillStats lhs, KillStats rhs)
        {
            KillStats stats = new KillStats();

            stats.basic = (rhs.basic + lhs.basic);
            stats.jitter = (rhs.jitter + lhs.jitter);
            stats.bipolar = (rhs.bipolar + lhs.bipolar);
            stats.shoot = (rhs.shoot + lhs.shoot);
            stats.regenerate = (rhs.regenerate + lhs.regenerate);
            stats.teleport = (rhs.teleport + lhs.teleport);
            stats.boss = (rhs.boss + lhs.boss);
            stats.finalBoss = (rhs.finalBoss + lhs.finalBoss);

            return stats;
        }
    }

    public class GameStats
    {
        private GameStatsData data = new GameStatsData();
        private StorageDevice storageDevice = null;
        private bool hasDoneDeviceSelection = false;

        public int CurrentLevelNumber
        {
            get { return data.currentLevel; }
            // Setting the current level also marks the one before it as completed: setting 3 makes
            // CompletedLevelNumber 2.
            set 
            { 
                data.currentLevel = value;
                data.completedLevel = data.currentLevel - 1;
            }
        }

        public int CompletedLevelNumber
        {
            get { return data.completedLevel; }
        }

        public int BestGameScore
        {
            get { return data.bestScore; }
        }

        public float BestGameTime
        {
            get { return data.bestTime; }
        }

        public int BestCurrentLevelScore
        {
            // Indexes with currentLevel - 1, so currentLevel must lie between 1 and LevelCount.
            get { return data.levels[data.currentLevel - 1].bestScore; }
        }

        public float BestCurrentLevelTime
        {
            get { return data.levels[data.currentLevel - 1].bestTime; }
        }

        public bool AskForStorageDevice
        {
            get
            {
                // True before any device has been chosen, or when the chosen device has
                // disconnected; once a null device has been set, it stays false.
                return ((storageDevice == null && hasDoneDeviceSelection == false) || (storageDevice != null && storageDevice.IsConnected == false));
            }
        }

        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
            set
            {
                storageDevice = value;
                // Assigning even null counts as a finished selection.
                hasDoneDeviceSelection = true;
            }
        }

        public int LevelCount
        {
            get { return data.levels.Count; }
        }

        public bool HasCurrentGame
        {
            get
            {
                // True only part way through a game: with 10 levels, completed 3 gives true, while
                // 0 or 10 gives false.
                return ( data.completedLevel > 0 && data.completedLevel < data.levels.Count );
            }
        }

        public PlayMode CurrentGameMode
        {
            get { return data.currentMode; }
            set { data.currentMode = value; }
        }

        public bool PreferenceFullscreen
        {
            get { return data.gamePreferences.fullscreen; }
            set { data.gamePreferences.fullscreen = value; }
        }

        public bool PreferenceUseVoicePrompts
        {
            get { return data.gamePreferences.useVoicePrompts; }
            set { data.gamePreferences.useVoicePrompts = value; }
        }

        public float PreferenceSoundVolume
        {
            get { return data.gamePreferences.soundVolume; }
            set { data.gamePreferences.soundVolume = value; }
        }

        public float PreferenceMusicVolume
        {
            get { return data.gamePreferences.musicVolume; }
            set { data.gamePreferences.musicVolume = value; }
        }

        public GameStats()
        {
        }

        /// <summary>
        /// creates the game stats based on the Level Manager's levels
        /// </summary>
        private void CreateNewData()
        {
            // Builds one level entry per level, in level order, plus one area entry each time a
            // level's area name differs from the previous level's; only the first area starts
            // unlocked.
            LevelManager levelManager = MyGameCore.LevelManager;

            // Current-game values restart at level 1 with nothing completed.
            ResetCurrentGameData();

            string lastAreaName = "";
            for (int levelNum = 1; levelNum <= levelManager.LevelCount; levelNum++)
            {
                Level levelInfo = levelManager.GetLevel(levelNum);

                if (lastAreaName != levelInfo.Area.areaName)
                {
                    AreaStatsData areaData = new AreaStatsData();
                    areaData.name = levelInfo.Area.areaName;
                    areaData.unlocked = (levelNum == 1);

                    data.areas.Add(areaData);

                    lastAreaName = areaData.name;
                }
                
                LevelStatsData levelData = new LevelStatsData();
                levelData.areaNumber = levelInfo.Area.areaNumber;
                levelData.areaLevelNumber = levelInfo.Area.areaLevelNumber;
                data.levels.Add(levelData);
            }
        }

        public void ResetCurrentGameData()
        {
            data.ResetCurrentGameData();
        }

        public void SaveData()
        {
            if (storageDevice != null && storageDevice.IsConnected)
            {
                StorageContainer container = storageDevice.OpenContainer("LamingtonsZero");
                if (container != null)
                {
                    // The container and file names are fixed, so SaveData and LoadData address the
                    // same file.
                    string pathname = Path.Combine(container.Path, "lamingtonszero.sav");

                    try
                    {
                        // Any failure while writing is ignored; the stream is closed either way.
                        using FileStream stream = File.Open(pathname, FileMode.Create);

                        // The whole GameStatsData is written, including preferences and the
                        // current game's progress.
                        XmlSerializer serializer = new XmlSerializer(typeof(GameStatsData));
                        serializer.Serialize(stream, data);

                        stream.Close();
                    }
                    catch
                    {
                    }

                    // The container is disposed after the write attempt, whether or not it
                    // succeeded.
                    container.Dispose();
                }
            }
        }

        public void LoadData()
        {
            if (storageDevice != null && storageDevice.IsConnected)
            {
                // Set when the file is absent or fails to deserialize; both cases lead to fresh
                // data below.
                bool createNewData = false;

                StorageContainer container = storageDevice.OpenContainer("LamingtonsZero");
                if (container != null)
                {
                    string pathname = Path.Combine(container.Path, "lamingtonszero.sav");

                    if (File.Exists(pathname) == false)
                    {
                        createNewData = true;
                    }
                    else
                    {
                        try
                        {
                            using FileStream stream = File.Open(pathname, FileMode.Open);

                            XmlSerializer serializer = new XmlSerializer(typeof(GameStatsData));
                            // On success the loaded object replaces data entirely.
                            data = (GameStatsData)serializer.Deserialize(stream);

                            stream.Close();
                        }
                        catch
                        {
                            createNewData = true;
                        }
                    }

                    container.Dispose();
                }

                if (createNewData)
                {
                    CreateNewData();
                    // Saving at once replaces a missing or unreadable file with the fresh data.
                    SaveData();
                }
            }
            else
            {
                // Without a usable device the fresh data exists only in memory.
                CreateNewData();
            }
        }

        public void UnlockArea(int areaNumber)
        {
            // Area numbers above the number of areas are ignored.
            if (data.areas.Count >= areaNumber)
            {
                data.areas[areaNumber - 1].unlocked = true;
            }
        }

        public bool IsAreaUnlocked(int areaNumber)
        {
            if (data.areas.Count >= areaNumber)
            {
                return data.areas[areaNumber - 1].unlocked;
            }
            // Areas that don't exist count as locked.
            return false;
        }

        public void GetBestGameStats(ref int score, ref float time, ref KillStats killStats)
        {
            // The stored KillStats object itself is handed out, so changes the caller makes to it
            // also change the record.
            score = data.bestScore;
            time = data.bestTime;
            killStats = data.bestKills;
        }

        public void GetCurrentGameStats(ref int score, ref float time, ref KillStats killStats)
        {
            score = data.currentGameScore;
            time = data.currentGameTime;
            killStats = data.currentGameKills;
        }

        public void SetLevelStats(int levelNum, int score, float time, KillStats killStats)
        {
            // Level numbers above the level count leave all stats unchanged.
            if (data.levels.Count >= levelNum)
            {
                LevelStatsData levelData = data.levels[levelNum - 1];
                                          
                // always use our fastest time
                if (score > levelData.bestScore || (score == levelData.bestScore && time < levelData.bestTime))
                {
                    levelData.bestScore = score;
                    levelData.bestTime = time;
                    levelData.kills = killStats;
                }

                // The current-level values and game totals update whether or not a new best was
                // set.
                data.completedLevel = levelNum;
                data.currentLevelScore = score;
                data.currentLevelTime = time;
                data.currentLevelKills = killStats;
                data.currentGameScore += score;
                data.currentGameTime += time;
                data.currentGameKills += killStats;
            }
        }

        public void AddTimeToCurrentGame(float time)
        {
            // Adds only to the running game time; level times and bests stay as they are.
            data.currentGameTime += time;
        }

        public void GetBestLevelStats(int levelNum, ref int score, ref float time, ref KillStats killStats, ref string levelName)
        {
            // When levelNum is beyond the level count, the ref arguments keep the values the
            // caller passed in.
            if (data.levels.Count >= levelNum)
            {
                LevelStatsData levelData = data.levels[levelNum - 1];

                score = levelData.bestScore;
                time = levelData.bestTime;
                killStats = levelData.kills;

                // Joins the area name and the level's number within that area; an area named Caves
                // with areaLevelNumber 2 gives "Caves 2".
                levelName = data.areas[levelData.areaNumber - 1].name+" "+levelData.areaLevelNumber.ToString();
            }
        }

        public void GetCurrentLevelStats(ref int score, ref float time, ref KillStats killStats, ref string levelName)
        {
            score = data.currentLevelScore;
            time = data.currentLevelTime;
            killStats = data.currentLevelKills;

            // Unlike GetBestLevelStats this has no bounds check, so currentLevel must be a valid
            // 1-based level number.
            LevelStatsData levelData = data.levels[data.currentLevel - 1];
            levelName = data.areas[levelData.areaNumber - 1].name + " " + levelData.areaLevelNumber.ToString();
        }

        public void SetGameCompletedStats()
        {
            // Uses the same rule as a level: a higher score wins, and a tied score wins only with
            // a shorter time.
            if (data.currentGameScore > data.bestScore || (data.currentGameScore == data.bestScore && data.currentGameTime < data.bestTime))
            {
                data.bestScore = data.currentGameScore;
                data.bestTime = data.currentGameTime;
                data.bestKills = data.currentGameKills;
            }
        }

        /// <summary>
        /// One entry per level, in level order; areaNumber (1-based) selects the area entry used to
        /// build the level's name.
        /// </summary>
        public class LevelStatsData
        {
            public int areaNumber = 1;
            public int areaLevelNumber = 1;
            public int bestScore = 0;
            public float bestTime = 0;
            public KillStats kills = new KillStats();
        }

        public class AreaStatsData
        {
            public string name = "";
            public bool unlocked = false;
        }

        public class GamePreferencesData
        {
            public bool fullscreen = true;
            public bool useVoicePrompts = true;
            public float soundVolume = 1.0f;
            public float musicVolume = 1.0f;
        }

        /// <summary>
        /// The root object that gets serialized; XmlSerializer writes its public fields and needs
        /// the parameterless constructor.
        /// </summary>
        public class GameStatsData
        {
            public int bestScore = 0;
            public float bestTime = 0;
            public KillStats bestKills = new KillStats();

            public List<AreaStatsData> areas = new List<AreaStatsData>();
            public List<LevelStatsData> levels = new List<LevelStatsData>();

            public int completedLevel;
            public int currentLevel;
            public PlayMode currentMode;
            public int currentGameScore;
            public float currentGameTime;
            public KillStats currentGameKills;
            public int currentLevelScore;
            public float currentLevelTime;
            public KillStats currentLevelKills;

            public GamePreferencesData gamePreferences = new GamePreferencesData();

            public GameStatsData()
            {
                bestScore = 0;
                bestTime = 0.0f;
                bestKills = new KillStats();

                ResetCurrentGameData();
            }

            /// <summary>
            /// Clears only the current run; bests, areas, levels and preferences are kept.
            /// </summary>
            public void ResetCurrentGameData()
            {
                completedLevel = 0;
                currentLevel = 1;
                currentMode = PlayMode.OnePlayer;
                currentGameScore = 0;
                currentGameTime = 0.0f;
                currentGameKills = new KillStats();
                currentLevelScore = 0;
                currentLevelTime = 0.0f;
                currentLevelKills = new KillStats();
            }
        }
    }
}
