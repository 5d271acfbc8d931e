/*
 * Options menu for fullscreen (not on Xbox 360), voice prompts, sound volume and music volume. It
 * is drawn over a background with a slowly turning wheel, the game title and an options heading.
 * Initialize records the stored preferences and builds the entries. The volume sliders change the
 * sound manager at once through their LeftRightInput events. The toggles take effect only when
 * Apply is chosen, which also saves preferences and exits. Cancel restores the volumes recorded in
 * Initialize.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Input;
using ObdaRix.Graphics;
using ObdaRix.Screen;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    public class OptionsScreen : MenuScreen
    {
        const string ACCEPT_CUE         = "Menu_Accept";

        Texture2D texTitle;
		Texture2D texWheel;
		Texture2D myBackgroundTexture;

        Texture2D texHeading;
        ToggleMenuEntry fullscreenEntry;
        ToggleMenuEntry voicePromptsEntry;
        SliderMenuEntry soundEntry;
        SliderMenuEntry musicEntry;
        MenuEntry applyEntry;
        MenuEntry cancelEntry;

        bool initialFullscreenSetting;
        bool initialVoicePromptsSetting;
        float initialSoundSetting;
        float initialMusicSetting;

        #region Initialization
        /// <summary>
        /// Layout values inherited from MenuScreen, set before the entries are built.
        /// </summary>
        public OptionsScreen()
        {
            entrySpacing = 1.1f;
            verticalCentering = 0.55f;
			horizontalCentering = 0.25f;
        }

        public override void Initialize()
        {
            // The starting volumes come from the saved preferences in GameStats, so cancelling
            // restores those values.
            GameStats gameStats = MyGameCore.GameManager.GameStats;

            initialVoicePromptsSetting = gameStats.PreferenceUseVoicePrompts;
            initialSoundSetting = gameStats.PreferenceSoundVolume;
            initialMusicSetting = gameStats.PreferenceMusicVolume;

            // The fullscreen entry exists only off Xbox 360 and stays null there.
            // ApplyEntrySelected repeats this check before reading it.
            if ( !ObdaRix.Helper.Utils.IsXBox360() )
            {
                // The fullscreen starting value is read from GameCore, not from the saved
                // preferences.
                initialFullscreenSetting = GameCore.FullScreen;
                fullscreenEntry = new ToggleMenuEntry(
                    "images/menus/optionsmenu/fullscreenEntry",
                    "images/menus/optionsmenu/yesEntry",
                    "images/menus/optionsmenu/noEntry",
                    ACCEPT_CUE,
                    initialFullscreenSetting );
                // Entries appear in the order they are added: fullscreen when present, then voice
                // prompts, sound, music, apply and cancel.
                MenuEntries.Add( fullscreenEntry );
            }

            voicePromptsEntry = new ToggleMenuEntry(
                "images/menus/optionsmenu/voicepromptEntry",
                "images/menus/optionsmenu/yesEntry",
                "images/menus/optionsmenu/noEntry",
                ACCEPT_CUE,
                initialVoicePromptsSetting );
            MenuEntries.Add( voicePromptsEntry );

            soundEntry = new SliderMenuEntry(
                "images/menus/optionsmenu/soundEntry",
                "images/menus/optionsmenu/dot",
                ACCEPT_CUE,
                initialSoundSetting );
            // Left or right input on the slider pushes its setting straight to the sound manager,
            // so the change is heard immediately.
            soundEntry.LeftRightInput += new EventHandler<EventArgs>( SoundVolumeChanged );
            MenuEntries.Add( soundEntry );

            musicEntry = new SliderMenuEntry(
                "images/menus/optionsmenu/musicEntry",
                "images/menus/optionsmenu/dot",
                ACCEPT_CUE,
                initialMusicSetting );
            musicEntry.LeftRightInput += new EventHandler<EventArgs>( MusicVolumeChanged );
            MenuEntries.Add( musicEntry );

            applyEntry = new MenuEntry( "images/menus/optionsmenu/applyEntry", ACCEPT_CUE );
            // Apply and Cancel are plain entries that react to selection rather than to left/right
            // input.
            applyEntry.Selected += new EventHandler<EventArgs>( ApplyEntrySelected );
            MenuEntries.Add( applyEntry );

            cancelEntry = new MenuEntry( "images/menus/optionsmenu/cancelEntry", ACCEPT_CUE );
            cancelEntry.Selected += new EventHandler<EventArgs>( CancelEntrySelected );
            MenuEntries.Add( cancelEntry );
        }
        #endregion

        #region Content Loading
        public override void LoadContent()
        {
			ContentManager gameContent = GameCore.Game.Content;

			myBackgroundTexture = gameContent.Load<Texture2D>("images/menus/menuBackground");
			texTitle       = gameContent.Load<Texture2D>("images/menus/gameTitle");
			texWheel = gameContent.Load<Texture2D>("images/menus/rotatingWheel");
                                               				                      
            texHeading     = gameContent.Load<Texture2D>( "images/menus/optionsmenu/options" );

            GameCore.ActionPromptManager.AddPrompt( PromptPosition.Lower, new ActionPrompt( this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select" ) );

            base.LoadContent();
        }
        #endregion

        #region Handle Menu Events

        private void SoundVolumeChanged( object sender, EventArgs e )
        {
            // Nothing is written to preferences here; only the apply handler calls
            // SavePreferences.
            GameCore.SoundManager.SoundVolume = soundEntry.Setting;
        }

        private void MusicVolumeChanged( object sender, EventArgs e )
        {
            GameCore.SoundManager.MusicVolume = musicEntry.Setting;
        }

        private void ApplyEntrySelected( object sender, EventArgs e )
        {
            if ( !ObdaRix.Helper.Utils.IsXBox360() )
                GameCore.FullScreen = fullscreenEntry.Setting;

            // The volumes were already applied while sliding, and the toggle values are copied
            // now.
            MyGameCore.GameManager.UseVoicePrompts = voicePromptsEntry.Setting;
            MyGameCore.GameManager.SavePreferences();

            // Exits without touching the volumes, which keep their slider values.
            ExitScreen();
        }

        private void CancelEntrySelected( object sender, EventArgs e )
        {
            OnCancel();
        }

        /// <summary>
        /// The Cancel entry and the cancel button both come here. Only the volumes are rolled
        /// back because the toggles take effect only in ApplyEntrySelected.
        /// </summary>
        protected override void OnCancel()
        {
            GameCore.SoundManager.SoundVolume = initialSoundSetting;
            GameCore.SoundManager.MusicVolume = initialMusicSetting;

            ExitScreen();
        }
        #endregion

        #region Drawing
        public override void Draw( GameTime gameTime )
        {
            Viewport viewport          = GameCore.Viewport;
            SpriteBatch spriteBatch    = GameCore.ScreenManager.SpriteBatch;

            spriteBatch.Draw(myBackgroundTexture, Vector2.Zero, Color.White);
			// The wheel's centre sits at 142% of the viewport height, below the bottom edge (y =
			// 1022 on a 720-pixel viewport), so only its upper part shows.
			Vector2 wheelCenterPosition = new Vector2(
				viewport.Width * 0.5f,
				viewport.Height * 1.42f);
			Vector2 wheelOrigin = new Vector2(
				texWheel.Width * 0.5f,
				texWheel.Height * 0.5f);
			// The wheel turns at 0.2 radians per second, about one turn every 31 seconds. The
			// modulo keeps the angle within one turn.
			float wheelRotation = ((0.2f * (float)gameTime.TotalGameTime.TotalSeconds )  // rotatation speed
				                                        % MathHelper.TwoPi);
			spriteBatch.Draw(texWheel,
				wheelCenterPosition.ToIntVector(),
				null,
				new Color(Color.White, 0.4f), // opacity of wheel
				wheelRotation,
				wheelOrigin,
				4.0f, // larger number for larger wheel
				SpriteEffects.None,
				0f);
			
			
            // The title is centred horizontally, with 10% of the leftover vertical space above it.
            Vector2 titlePosition = new Vector2(
                ( viewport.Width - texTitle.Width ) * 0.5f,
                ( viewport.Height - texTitle.Height ) * 0.1f );
            spriteBatch.Draw( texTitle, titlePosition.ToIntVector(), Color.White);
            
            Vector2 currentHeadingPosition = new Vector2(
                ( viewport.Width - texHeading.Width ) * 0.5f,
                viewport.Height * 0.25f );
            spriteBatch.Draw( texHeading, currentHeadingPosition.ToIntVector(), Color.White );

            // The base menu draws the entries last, on top of the decorations.
            base.Draw( gameTime );
        }

        #endregion
    }
}
