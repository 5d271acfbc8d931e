using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObdaRix;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Keeps track of all game stats, provides functions to save, load, and create new game
    /// </summary>
    public class GameManager : GameComponent
    {
        /// <summary>
        /// The current level number
        /// </summary>
        public int CurrentLevelNumber
        {
            get { return gameStats.CurrentLevelNumber; }
            set { gameStats.CurrentLevelNumber = value; }
        }

        /// <summary>
        /// The level the player just completed, useful when moving to next level
        /// </summary>
        public int CompletedLevelNumber { get { return gameStats.CompletedLevelNumber; } }

        /// <summary>
        /// GameArea holds data like "which level does this area begin on?" and "what music does this area use?"
        /// </summary>
        public GameArea GameArea { get { return gameArea; } }

        /// <summary>
        /// Current selected game mode
        /// </summary>
        public PlayMode PlayMode
        {
            get { return gameStats.CurrentGameMode; }
            set { gameStats.CurrentGameMode = value; }
        }

        /// <summary>
        /// Whether the player has an in progress game to resume
        /// </summary>
        public bool HasCurrentGame { get { return gameStats.HasCurrentGame; } }

        /// <summary>
        /// Keep track of the state of all unlockables
        /// </summary>
        public GameStats GameStats { get { return gameStats; } }

        /// <summary>
        /// Win/Lose/In Progress
        /// </summary>
        public GameResult GameResult
        {
            get { return gameResult; }
            set { gameResult = value; }
        }

        /// <summary>
        /// Shortcut, retreives the gameplay oriented screen
        /// </summary>
        public GameplayScreen GameplayScreen { get { return (GameCore.ScreenManager.GameplayScreen as GameplayScreen ); } }

        /// <summary>
        /// Our score object
        /// </summary>
        public Score Score { get { return score; } }

        /// <summary>
        /// The current level
        /// </summary>
        public Level CurrentLevel { get { return MyGameCore.LevelManager.GetLevel(gameStats.CurrentLevelNumber); } }

        /// <summary>
        /// Should we use voice prompts?
        /// </summary>
        public bool UseVoicePrompts { get; set; }

        /// <summary>
        /// The game's shade of blue
        /// </summary>
        public Color Blue
        {
            get { return new Color(0, 70, 199); }
        }

        /// <summary>
        /// The game's shade of red
        /// </summary>
        public Color Red
        {
            get { return new Color(250, 0, 47); }
        }

        /// <summary>
        /// Where the player is in the area
        /// </summary>
        private GameArea gameArea;

        /// <summary>
        /// Where the player is in the game, save data, unlockable stats, etc.
        /// </summary>
        private GameStats gameStats;

        /// <summary>
        /// Win/Lose/In Progress
        /// </summary>
        private GameResult gameResult;

        /// <summary>
        /// Score object data
        /// </summary>
        private Score score;

        /// <summary>
        /// Constructor
        /// </summary>
        public GameManager()
            : base( GameCore.Game )
        {
            Reset();
        }

        /// <summary>
        /// Set up our core game data
        /// </summary>
        public override void Initialize()
        {
            // The stats and area objects are created here, not in the constructor, so anything
            // that reads GameStats or the level properties before Initialize will find null.
            this.gameStats = new GameStats();
            this.gameArea = new GameArea();
        }

        /// <summary>
        /// Reset core game data
        /// </summary>
        public void Reset()
        {
            gameResult = GameResult.InProgress;
            // The score stays null until NewScore runs at the start of a level, and Update skips
            // scoring while it is null.
            score = null;
            UseVoicePrompts = true;
        }

        /// <summary>
        /// Update the score
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            // The score only advances while a gameplay screen exists, so menus and other screens
            // freeze it.
            if ( score != null && GameplayScreen != null )
            {
                score.Update( gameTime );
            }
        }

        /// <summary>
        /// Create a new score, meant to be called at the start of each level
        /// </summary>
        public void NewScore()
        {
            // The score is built for whichever level CurrentLevelNumber points at now, so set the
            // level number before calling this.
            score = new Score( CurrentLevel );
        }

        /// <summary>
        /// Save all preferences we've built over the playtime
        /// </summary>
        public void SavePreferences()
        {
            // The live settings are copied into the stats before SaveData writes them, so the
            // saved file reflects the current options.
            gameStats.PreferenceFullscreen = GameCore.FullScreen;
            gameStats.PreferenceUseVoicePrompts = MyGameCore.GameManager.UseVoicePrompts;
            gameStats.PreferenceSoundVolume = GameCore.SoundManager.SoundVolume;
            gameStats.PreferenceMusicVolume = GameCore.SoundManager.MusicVolume;

            gameStats.SaveData();
        }

        /// <summary>
        /// Load our preferences from GameStats
        /// </summary>
        public void LoadPreferences()
        {
            // This is the mirror of SavePreferences. The preference values in the stats must
            // already be loaded before this pushes them into the live systems.
            GameCore.FullScreen = gameStats.PreferenceFullscreen;
            MyGameCore.GameManager.UseVoicePrompts = gameStats.PreferenceUseVoicePrompts;
            GameCore.SoundManager.SoundVolume = gameStats.PreferenceSoundVolume;
            GameCore.SoundManager.MusicVolume = gameStats.PreferenceMusicVolume;
        }
    }
}
