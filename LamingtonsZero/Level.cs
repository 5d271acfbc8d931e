/*
 * Holds the per-level settings and nested data shapes for a level: area placement, completion
 * condition, enemy and powerup spawn settings, boss, background, music, tutorials and win message.
 * Every Level property has an internal setter, so only code in this assembly fills a level in.
 * TakeoverThreshold is scaled when the game runs in two-player mode. Tutorial and ProjectileParams
 * are plain value carriers that other code reads.
 */
#region Using Statements
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObdaRix.Helper;
#endregion

namespace Lamingtons_Zero
{
    public class Level
    {
        /// <summary>
        /// Places a level in the game's area structure: a named area, its number, and the level's
        /// position inside that area.
        /// </summary>
        public struct LevelArea
        {
            public string areaName;
            public int areaNumber; // area that level is placed into
            public int areaLevelNumber; // level within they're area

            public LevelArea(string _areaName, int _areaNumber, int _areaLevelNumber)
            {
                areaName = _areaName;
                areaNumber = _areaNumber;

                areaLevelNumber = _areaLevelNumber;
            }
        }

        /// <summary>
        /// One int per enemy kind plus a float named colored, stored exactly as passed; this struct
        /// does no checking or normalising.
        /// </summary>
        public struct EnemyTypeChance
        {
            public int basic;
            public int jitter;
            public int bipolar;
            public int shoot;
            public int regenerate;
            public int teleport;

            public float colored;

            public EnemyTypeChance(int _basic, int _jitter, int _bipolar, int _shoot, int _regenerate, int _teleport, float _colored)
            {
                basic = _basic;
                jitter = _jitter;
                bipolar = _bipolar;
                shoot = _shoot;
                regenerate = _regenerate;
                teleport = _teleport;
                colored = _colored;
            }
        }

        /// <summary>
        /// One int per powerup kind, stored exactly as passed with no checking.
        /// </summary>
        public struct PowerupTypeChance
        {
            public int rapid;
            public int cluster;
            public int beam;
            public int explosive;
            public int freeze;

            public PowerupTypeChance(int _rapid, int _cluster, int _beam, int _explosive, int _freeze)
            {
                rapid = _rapid;
                cluster = _cluster;
                beam = _beam;
                explosive = _explosive;
                freeze = _freeze;
            }
        }
        public enum TutorialType
        {
            OnePlayer,
            TwoPlayer,
            Both
        }

        /// <summary>
        /// One tutorial entry. The strings default to "", so unset parts are empty rather than
        /// null. Which text and button fields are filled depends on the constructor used.
        /// </summary>
        public class Tutorial
        {
            public string leftText = "";
            public string middleText = "";
            public string rightText = "";

            /// <summary>
            /// Buttons is an enum, so a constructor that does not set these leaves them at the
            /// enum's zero value.
            /// </summary>
            public Buttons leftControl; 
            public Buttons rightControl;

            public TutorialType type = TutorialType.Both;

            public string helpTexture = "";
            public string helpBackTexture = "";

            public string cueName = "";

            /// <summary>
            /// Each of the four constructors without a TutorialType forwards to its typed twin with
            /// TutorialType.Both.
            /// </summary>
            public Tutorial(string text, string _cueName)
                : this(TutorialType.Both, text, _cueName)
            {

            }

            public Tutorial(string text, string helpBackTexture, string helpTexture, string _cueName)
                : this(TutorialType.Both, text, helpBackTexture, helpTexture, _cueName)
            {

            }

            public Tutorial(string _leftText, Buttons control, string _rightText, string _cueName)
                : this(TutorialType.Both, _leftText, control, _rightText, _cueName)
            {
            }

            public Tutorial(string _leftText, Buttons _leftControl, string _middleText, Buttons _rightControl, string _rightText, string _cueName)
                : this(TutorialType.Both, _leftText, _leftControl, _middleText, _rightControl, _rightText, _cueName)
            {
            }

            /// <summary>
            /// Single-text form: the text goes into leftText; middleText and rightText stay "".
            /// </summary>
            public Tutorial(TutorialType _type, string text, string _cueName)
            {
                type = _type;
                leftText = text;
                cueName = _cueName;
            }

            /// <summary>
            /// Text plus two help image names. The parameter order (back texture, then texture)
            /// differs from the order of the field assignments.
            /// </summary>
            public Tutorial(TutorialType _type, string text, string _helpBackTexture, string _helpTexture, string _cueName)
            {
                type = _type;
                leftText = text;
                helpTexture = _helpTexture;
                helpBackTexture = _helpBackTexture;
                cueName = _cueName;
            }

            /// <summary>
            /// Text, one button, text: the single button is stored as leftControl, and rightControl
            /// is left at its default.
            /// </summary>
            public Tutorial(TutorialType _type, string _leftText, Buttons control, string _rightText, string _cueName)
            {
                type = _type;
                leftText = _leftText;
                rightText = _rightText;

                leftControl = control;
                cueName = _cueName;
            }

            /// <summary>
            /// Full form: text, button, text, button, text, each mapped to its matching field.
            /// </summary>
            public Tutorial(TutorialType _type, string _leftText, Buttons _leftControl, string _middleText, Buttons _rightControl, string _rightText, string _cueName)
            {
                type = _type;
                leftText = _leftText;
                middleText = _middleText;
                rightText = _rightText;
                leftControl = _leftControl;
                rightControl = _rightControl;
                cueName = _cueName;
            }
        }

        public LevelArea Area { get; internal set; }

        public LevelCompletionCondition CompletionCondition { get; internal set; }

        /// <summary>
        /// Scale applied to the takeover threshold in two-player mode.
        /// </summary>
        const float TWO_PLAYER_THRESHOLD_MODIFIER = 0.9f;
        const float TIME_BONUS_MODIFIER = 25.0f;
        
        public int TimeBonus
        {
            get
            {
                if (MyGameCore.GameManager.PlayMode == PlayMode.TwoPlayer)
                    return (int)(takeoverThreshold * TIME_BONUS_MODIFIER);
                else
                    return (int)(takeoverThreshold * TIME_BONUS_MODIFIER * (1.0f / TWO_PLAYER_THRESHOLD_MODIFIER));
            }
        }
        
        float takeoverThreshold;
        /// <summary>
        /// Outside two-player mode the stored value is returned unchanged. In two-player mode it is
        /// multiplied by 0.9: a stored 100 reads back as 90. The setter always stores the unscaled
        /// value.
        /// </summary>
        public float TakeoverThreshold
        {
            get
            {
                return (MyGameCore.GameManager.PlayMode != PlayMode.TwoPlayer) ? takeoverThreshold : takeoverThreshold * TWO_PLAYER_THRESHOLD_MODIFIER;
            }
            internal set
            {
                takeoverThreshold = value;
            }
        }
        
        public bool AllowPointMultipliers { get; internal set; }
        public int WaveSize { get; internal set; }
        public int StartingEnemies { get; internal set; }
        public int TotalEnemies { get; internal set; }
        public PellaRen.PositiveRange EnemySpawnTime { get; internal set; }
        public PellaRen.PositiveRange EnemySpeed { get; internal set; }
        public EnemyTypeChance EnemyChance { get; internal set; }
        
        public EnemyBossType Boss { get; internal set; }
		public int StartingPowerups { get; internal set; }
		public PellaRen.PositiveRange PowerupSpawnTime { get; internal set; }
		public float PowerupSpeed { get; internal set; }
		public PowerupTypeChance PowerupChance { get; internal set; }

        public string BackgroundTexture { get; internal set; }
        public string Music { get; internal set; }
        public List<Tutorial> Tutorials { get; internal set; }

        public string LevelWinMessage { get; internal set; }
        public string LevelWinCue { get; internal set; }

        /// <summary>
        /// Only Tutorials and AllowPointMultipliers get values here. Tutorials starts as an empty
        /// list, never null; other reference properties stay null and numeric ones stay zero until
        /// the loading code sets them.
        /// </summary>
        public Level()
        {
            this.Tutorials = new List<Tutorial>();
            this.AllowPointMultipliers = true;
        }
    }

    /// <summary>
    /// Settings for one kind of projectile: its speed, damage and damage radius, its size, and the
    /// names of its texture, effects and hit sound.
    /// </summary>
    public struct ProjectileParams
    {
        public string textureName;
        public string trailEffectName;
        public string muzzleFlashEffectName;
        public string hitCue;
        public float fireSpeed;
        public int damage;
        public float damageRadius;
        public Vector2 size;

        public ProjectileParams(float _fireSpeed, int _damage, float _damageRadius, Vector2 _size, string _hitCue, string _textureName, string _trailEffectName, string _muzzleFlashEffectName)
        {
            textureName = _textureName;
            trailEffectName = _trailEffectName;
            muzzleFlashEffectName = _muzzleFlashEffectName;
            hitCue = _hitCue;
            fireSpeed = _fireSpeed;
            damage = _damage;
            damageRadius = _damageRadius;
            size = _size;
        }

        public void Reset()
        {
            textureName = null;
            hitCue = null;
            fireSpeed = 0.0f;
            damage = 0;
            damageRadius = 0.0f;
            size = Vector2.Zero;
        }
    }
}
