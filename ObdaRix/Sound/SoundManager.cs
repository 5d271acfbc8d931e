/*
 * Wraps an XNA audio engine, wave bank and sound bank, and tracks three kinds of playing cues: one
 * music cue, a list of fire-and-forget cues, and a dictionary of cues keyed by an id that plays
 * one at a time. Update advances the engine each frame and disposes and drops cues that have
 * stopped; it is skipped while the game's pause state is InGuide. The pause-state event pauses or
 * resumes every tracked cue. The two volume properties set the Default and Music categories of the
 * settings file.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace ObdaRix.Sound
{
    public class SoundManager : GameComponent
    {
        private AudioEngine audioEngine;
        private SoundBank soundBank;
        private WaveBank waveBank;
        private Cue musicCue;


        private float soundVolume = 1;
        private float musicVolume = 1;

        public Cue CurrentMusic { get { return musicCue; } }
        /// <summary>
        /// Setting this needs the settings file to define a category named Default. The value is
        /// clamped to 0..1 before it is stored and applied.
        /// </summary>
        public float SoundVolume
        {
            get { return soundVolume; }
            set
            {
                AudioCategory category = audioEngine.GetCategory("Default");

                soundVolume = MathHelper.Clamp(value, 0, 1);
                category.SetVolume(soundVolume);
            }
        }
        public float MusicVolume
        {
            get { return musicVolume; }
            set
            {
                AudioCategory category = audioEngine.GetCategory("Music");

                musicVolume = MathHelper.Clamp(value, 0, 1);
                category.SetVolume(musicVolume);
            }
        }


        /// <summary>
        /// Holds cues started by PlayCue until Update finds them stopped and disposes them.
        /// </summary>
        private List<Cue> cues;
        /// <summary>
        /// Holds one cue per id tag; a new play under the same tag replaces the entry.
        /// </summary>
        private Dictionary<string, Cue> uniqueCues;


        public SoundManager(string settingsFile, string waveBankFile, string soundBankFile)
            : base(GameCore.Game)
        {
            this.audioEngine = new AudioEngine(settingsFile);
            if (this.audioEngine == null)
            {
                throw new ArgumentException("The audio engine could not be created.");
            }

            this.waveBank = new WaveBank(this.audioEngine, waveBankFile);
            if (this.waveBank == null)
            {
                throw new ArgumentException("The wave bank could not be created.");
            }

            this.soundBank = new SoundBank(this.audioEngine, soundBankFile);
            if (this.soundBank == null)
            {
                throw new ArgumentException("The sound bank could not be created.");
            }

            this.cues = new List<Cue>();
            this.uniqueCues = new Dictionary<string, Cue>();

            // Subscribes so that PauseAll follows changes of the game's pause state.
            GameCore.PauseStateChange += new EventHandler<EventArgs>(OnPauseStateChange);
        }

        public void OnPauseStateChange(object sender, EventArgs e)
        {
            // Pauses only for the InGuide state; any other state resumes paused cues.
            PauseAll(GameCore.PauseState == PauseState.InGuide);
        }

        public void StopAll()
        {
            if (this.musicCue != null)
            {
                this.musicCue.Stop(AudioStopOptions.Immediate);
            }

            foreach (Cue c in this.cues)
            {
                c.Stop(AudioStopOptions.Immediate);
            }

            foreach (Cue c in this.uniqueCues.Values)
            {
                c.Stop(AudioStopOptions.Immediate);
            }
        }

        public Cue GetCue(string cueName)
        {
            // SoundBank.GetCue returns a new cue on each call, so one name can sound several times
            // at once.
            return this.soundBank.GetCue(cueName);
        }

        public void PlayCue(string cueName)
        {
            Cue c = GetCue(cueName);
            if (c != null)
            {
                c.Play();
                this.cues.Add(c);
            }
        }

        public void PlayUniqueCue(string cueName, bool restartIfSameCue)
        {
            PlayUniqueCue(cueName, cueName, restartIfSameCue);
        }

        // A cue identified by an id will only play one sound at a time, can be used to play positional sounds
        // Setting restartIfSameTag to false will not play the cue if it is already playing

        public void PlayUniqueCue(string idTag, string cueName, bool restartIfSameTag)
        {
            // For example, with restart false, a second call for tag "door" returns at once while
            // the first cue is still in the dictionary. With restart true, the old cue stops
            // immediately and a new one takes its slot.
            if (this.uniqueCues.ContainsKey(idTag))
            {
                if (restartIfSameTag)
                {
                    this.uniqueCues[idTag].Stop(AudioStopOptions.Immediate);
                }
                else
                {
                    return;
                }
            }

            Cue c = GetCue(cueName);
            if (c != null)
            {
                c.Play();
                this.uniqueCues[idTag] = c;
            }
        }

        public void StopUniqueCue(string idTag)
        {
            if (this.uniqueCues.ContainsKey(idTag))
            {
                // AsAuthored lets the cue end as its sound bank defines. Update removes the entry
                // once the cue reports stopped.
                this.uniqueCues[idTag].Stop(AudioStopOptions.AsAuthored);
            }
        }

        public void PlayMusic(string musicCueName)
        {
            PlayMusic(musicCueName, false);
        }

        public void PlayMusic(string musicCueName, bool restartIfSameCue)
        {
            // The same music name without restart keeps the current cue playing untouched. Any
            // other request stops the old cue as authored and starts the new one.
            if (this.musicCue != null && (!restartIfSameCue && this.musicCue.Name == musicCueName))
            {
                return;
            }

            if (this.musicCue != null)
            {
                this.musicCue.Stop(AudioStopOptions.AsAuthored);
            }

            this.musicCue = GetCue(musicCueName);
            if (this.musicCue != null)
            {
                this.musicCue.Play();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // While in the guide the engine is not updated, so stopped cues are neither disposed
            // nor removed until play resumes.
            if (GameCore.PauseState == PauseState.InGuide)
            {
                return;
            }

            if (this.audioEngine != null)
            {
                this.audioEngine.Update();

                if (this.musicCue != null && this.musicCue.IsStopped)
                {
                    this.musicCue.Dispose();
                    this.musicCue = null;
                }

                // j is stepped back after RemoveAt so that the element which shifted into slot j
                // is checked too.
                for (int j = 0; j < this.cues.Count; j++)
                {
                    Cue c = this.cues[j];
                    if (c.IsStopped)
                    {
                        c.Dispose();
                        this.cues.RemoveAt(j);
                        j--;
                    }
                }


                // Stopped keys are gathered first because a dictionary cannot be modified while
                // its keys are being enumerated.
                List<string> deleteKeys = new List<string>();

                foreach (string key in this.uniqueCues.Keys)
                {
                    if (this.uniqueCues[key].IsStopped)
                    {
                        deleteKeys.Add(key);
                    }
                }

                foreach (string key in deleteKeys)
                {
                    this.uniqueCues[key].Dispose();
                    this.uniqueCues.Remove(key);
                }
            }

            base.Update(gameTime);
        }

        public void PauseAll(bool pause)
        {
            // Only playing cues are paused and only paused cues are resumed, which skips cues that
            // have already stopped.
            if (pause)
            {
                if (this.musicCue != null && this.musicCue.IsPlaying)
                {
                    this.musicCue.Pause();
                }

                foreach (Cue c in this.cues)
                {
                    if (c.IsPlaying)
                    {
                        c.Pause();
                    }
                }

                foreach (Cue c in this.uniqueCues.Values)
                {
                    if (c.IsPlaying)
                    {
                        c.Pause();
                    }
                }
            }
            else
            {
                if (this.musicCue != null && this.musicCue.IsPaused)
                {
                    this.musicCue.Resume();
                }

                foreach (Cue c in this.cues)
                {
                    if (c.IsPaused)
                    {
                        c.Resume();
                    }
                }

                foreach (Cue c in this.uniqueCues.Values)
                {
                    if (c.IsPaused)
                    {
                        c.Resume();
                    }
                }
            }
        }
    }
}
