/*
 * Holds the game's ordered list of level definitions and answers lookups on it by 1-based level
 * number. Initialize, the GameComponent override, creates the list and fills it through
 * InitLevelData with one Level object per level, grouped by area in play order. Until that has run
 * the list field is null. GetLevel, GetFirstLevelNumberForArea and IsNextLevelNewArea all read
 * that one list and convert between the 1-based numbers callers use and 0-based list indexes. The
 * last two also rely on each area's levels sitting next to each other, so a block's position in
 * InitLevelData is its level number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using ObdaRix;
using PellaRen;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Nothing in the class changes the list after InitLevelData fills it, so every lookup sees the
    /// same fixed sequence of levels.
    /// </summary>
    public class LevelManager : GameComponent
    {
        /// <summary>
        /// Index i holds level number i + 1. The field is null until Initialize runs, and each
        /// Initialize call replaces it with a fresh list. A repeated initialization therefore
        /// rebuilds the levels instead of appending duplicates.
        /// </summary>
        private List<Level> levels;
        /// <summary>
        /// Reads the list directly, so it throws NullReferenceException if read before Initialize.
        /// With the data below it is 31: five levels in each of the first five areas and six in the
        /// Factory.
        /// </summary>
        public int LevelCount { get { return levels.Count; } }

        /// <summary>
        /// Hands GameCore.Game to the GameComponent base. The level list is built in Initialize,
        /// not here, so lookups made between construction and Initialize find no list.
        /// </summary>
        public LevelManager()
            : base(GameCore.Game)
        {
        }

        /// <summary>
        /// Every lookup method depends on this having run at least once.
        /// </summary>
        public override void Initialize()
        {
            // The list must be allocated before InitLevelData runs, because that method only calls
            // Add and would throw on a null list.
            levels = new List<Level>();
            InitLevelData();
        }

        /// <summary>
        /// Maps a 1-based level number to its Level and returns the object stored in the list, not
        /// a copy. Any change a caller makes to it persists for later calls. For any number outside
        /// 1..LevelCount it returns null instead of throwing.
        /// </summary>
        public Level GetLevel(int levelNumber)
        {
            // The upper bound includes LevelCount. With 31 levels, 31 passes and maps to index 30,
            // while 0, negatives and 32 all fall to the null branch.
            if (levelNumber <= levels.Count && levelNumber > 0)
            {
                return levels[levelNumber - 1];
            }
            else
            {
                // Callers must handle null here, for example when asking for the level after the
                // final one.
                return null;
            }
        }

        /// <summary>
        /// Returns the 1-based number of the earliest level whose Area.areaNumber equals
        /// areaNumber, scanning the list in order.
        /// </summary>
        public int GetFirstLevelNumberForArea(int areaNumber)
        {
            // The first match wins, so the result is an area's true start only while that area's
            // levels are contiguous and none of them appears earlier in the list. Example: if area
            // 2's first entry sits at index 5, the loop returns 5 + 1 = 6.
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].Area.areaNumber == areaNumber)
                {
                    return i + 1;
                }
            }

            // When nothing matches, including on an empty list, the method falls back to level 1
            // instead of signaling a miss. An unknown area number therefore looks the same as an
            // area that starts at level 1.
            return 1;
        }

        /// <summary>
        /// Reports whether the level after the 1-based levelNumber belongs to a different area, by
        /// comparing the areaNumber of two neighboring entries.
        /// </summary>
        public bool IsNextLevelNewArea(int levelNumber)
        {
            // The last level, or any number past it, has no next entry, so the answer is false.
            // Example with 31 levels: 31 + 1 = 32 > 31 returns false, while 30 goes on to the
            // comparison. Only the upper end is checked, so levelNumber must be at least 1 or the
            // index below goes negative.
            if (levelNumber + 1 > levels.Count)
            {
                return false;
            }

            // levelNumber - 1 is the current entry's index and levelNumber is the next entry's
            // index. Example: levelNumber 5 compares index 4 with index 5, which are the last
            // block under the Kitchen heading and the first under the Beach heading.
            return levels[levelNumber - 1].Area.areaNumber != levels[levelNumber].Area.areaNumber;
        }

        /// <summary>
        /// Appends every level in play order, and the position of each Add call fixes that level's
        /// number. Inserting, removing or reordering a block renumbers every level after it. Each
        /// area's blocks must stay contiguous for GetFirstLevelNumberForArea and IsNextLevelNewArea
        /// to find area starts and boundaries.
        /// </summary>
        private void InitLevelData()
        {
            // One variable is reused for every block, but each block begins with new Level(). The
            // list stores references, so assigning into the previous object instead would
            // overwrite a level already added.
            Level l = null;

            //Area 1: Kitchen
            l = new Level();
            // The same three LevelArea arguments repeat in every block of an area. Keep them
            // identical across the area's blocks, since the lookups compare Area.areaNumber
            // between entries.
            l.Area = new Level.LevelArea("Kitchen", 1, 1);
            // The first three levels use ClearScreen with a TakeoverThreshold of 0. ClearScreen
            // levels in later areas give a nonzero TakeoverThreshold.
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 0;
            // AllowPointMultipliers is assigned, always as false, only on the first four levels.
            // Every later block leaves it at whatever value Level starts with, and the fifth
            // Kitchen level's tutorial is about earning more points for quick defeats.
            l.AllowPointMultipliers = false;
            l.WaveSize = 1;
            l.StartingEnemies = 1;
            l.TotalEnemies = 1;
            // The same (-1, -1) EnemySpawnTime appears on each ClearScreen level except the final
            // Factory level, which uses (4, 6). Every Takeover level uses a positive range.
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            // EnemySpeed varies only within the Kitchen. Every later area uses one pair for all
            // its levels, rising from (20, 40) on the Beach to (40, 60) in the Factory.
            l.EnemySpeed = new PositiveRange(5, 25);
            // EnemyTypeChance takes six values, then a seventh that later levels write as a float.
            // The first level of each area sets only one of the first six values: the first here,
            // and one position further right in each later area. That is also the level whose
            // tutorial introduces a new kind of Lamington.
            l.EnemyChance = new Level.EnemyTypeChance(10, 0, 0, 0, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            // StartingPowerups 0, PowerupSpawnTime (-1, -1) and PowerupSpeed 0 appear together
            // only on the first two levels. From the third level on, every level has a positive
            // powerup spawn range and speed.
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(-1, -1);
            l.PowerupSpeed = 0;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            // BackgroundTexture and Music repeat the same values on every level of an area. Moving
            // a level to another area means changing both along with the LevelArea.
            l.BackgroundTexture = "images/backgrounds/kitchen";
            l.Music = "Music_Kitchen";
            // Tutorial has several constructor forms, and entries are added to the level's list in
            // the order of these calls. This form takes a TutorialType, the text and a final
            // string. Each final string, like LevelWinCue, embeds the area digit and then the
            // level digit, so a block that moves needs these strings updated too.
            l.Tutorials.Add(new Level.Tutorial(Level.TutorialType.TwoPlayer, "Player one controls the Blue weapon, and player two controls the Red weapon", "voice_tut11_1"));
            // Button values can be interleaved with text pieces. Unlike the entries around it,
            // this one passes no TutorialType.
            l.Tutorials.Add(new Level.Tutorial("Use ", Buttons.LeftStick, " or ", Buttons.RightStick, " to move your crosshair", "voice_tut11_2"));
            // Tagged OnePlayer and naming both triggers. The next entry is tagged TwoPlayer and
            // names only RightTrigger.
            l.Tutorials.Add(new Level.Tutorial(Level.TutorialType.OnePlayer, "Press ", Buttons.LeftTrigger, " to shoot left weapon,  ", Buttons.RightTrigger, " to shoot right weapon", "voice_tut11_3"));
            l.Tutorials.Add(new Level.Tutorial(Level.TutorialType.TwoPlayer, "Press ", Buttons.RightTrigger, " to shoot your weapon", "voice_tut11_4"));
            l.LevelWinMessage = "You've got it! We'll have this problem squashed in no time!";
            l.LevelWinCue = "voice_win11";
            // Stored at index 0, so GetLevel(1) returns this object.
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Kitchen", 1, 2);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 0;
            l.AllowPointMultipliers = false;
            l.WaveSize = 1;
            // StartingEnemies is 2 while WaveSize is 1. Nothing here keeps StartingEnemies within
            // WaveSize, and the final Factory level starts with 10 against a WaveSize of 3.
            l.StartingEnemies = 2;
            l.TotalEnemies = 2;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(10, 25);
            // Same first value as the previous level, but here the seventh value becomes 1, on the
            // level whose tutorial is about colored glows.
            l.EnemyChance = new Level.EnemyTypeChance(10, 0, 0, 0, 0, 0, 1);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(-1, -1);
            l.PowerupSpeed = 0;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/kitchen";
            l.Music = "Music_Kitchen";
            // Two-argument form: the text and the final string, with no TutorialType, buttons or
            // images.
            l.Tutorials.Add(new Level.Tutorial("Lamingtons with a colored glow must be hit with the same colored weapon", "voice_tut12_1"));
            l.LevelWinMessage = "I wonder if we can find some more powerful weapons?";
            l.LevelWinCue = "voice_win12";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Kitchen", 1, 3);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 0;
            l.AllowPointMultipliers = false;
            l.WaveSize = 3;
            l.StartingEnemies = 3;
            l.TotalEnemies = 3;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(15, 30);
            l.EnemyChance = new Level.EnemyTypeChance(10, 0, 0, 0, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            // First level with StartingPowerups above 0, and the one whose tutorial covers
            // shooting powerups.
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 10;
            // PowerupTypeChance takes five values. On the third level of each of the first five
            // areas only one of them is nonzero, one position further right per area, and that
            // level's tutorial introduces the matching powerup.
            l.PowerupChance = new Level.PowerupTypeChance(1, 0, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/kitchen";
            l.Music = "Music_Kitchen";
            // Four-argument form: the text, two image paths, then the final string. Each powerup
            // tutorial passes the generic powerup image first and that powerup's own image second.
            l.Tutorials.Add(new Level.Tutorial("Shoot a Powerup to upgrade your weapons, but ammo is limited, so shoot wisely!", "images/powerups/powerup", "images/powerups/powerup_rapid", "voice_tut13_1"));
            l.LevelWinMessage = "Rapid Fire rocks!";
            l.LevelWinCue = "voice_win13";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Kitchen", 1, 4);
            // First Takeover level. From here on, the only ClearScreen levels are the first level
            // of each later area and the final Factory level.
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            // Takeover thresholds rise from 60 here to 500 on the fourth Factory level. The drops
            // come on boss levels.
            l.TakeoverThreshold = 60;
            l.AllowPointMultipliers = false;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            // TotalEnemies exceeds StartingEnemies here for the first time, and EnemySpawnTime
            // switches to a positive range at the same point.
            l.TotalEnemies = 10;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(15, 30);
            l.EnemyChance = new Level.EnemyTypeChance(10, 0, 0, 0, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 10;
            l.PowerupChance = new Level.PowerupTypeChance(1, 0, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/kitchen";
            l.Music = "Music_Kitchen";
            l.Tutorials.Add(new Level.Tutorial("We need to clear levels of enemies before the Takeover Bar fills up", "voice_tut14_1"));
            l.Tutorials.Add(new Level.Tutorial("The more Lamingtons there are on the screen, the faster the bar is filled", "voice_tut14_2"));
            l.Tutorials.Add(new Level.Tutorial("The less the bar is filled, the bigger the time bonus at the end of the level!", "voice_tut14_3"));
            l.LevelWinMessage = "We have to work fast if we want a big bonus!";
            l.LevelWinCue = "voice_win14";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Kitchen", 1, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 80;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 15;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(15, 30);
            l.EnemyChance = new Level.EnemyTypeChance(10, 0, 0, 0, 0, 0, 0.3f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 10;
            l.PowerupChance = new Level.PowerupTypeChance(1, 0, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/kitchen";
            l.Music = "Music_Kitchen";
            l.Tutorials.Add(new Level.Tutorial("We get more points if we defeat multiple Lamingtons quickly", "voice_tut15_1"));
            // The win message on each area's fifth level names the area that comes next, matching
            // the heading of the following group of blocks.
            l.LevelWinMessage = "Streuth! We've just unlocked the Beach!";
            l.LevelWinCue = "voice_win15";
            levels.Add(l);

            //Area 2: Beach
            l = new Level();
            // Index 5, the first Beach level, so it is level 6 and the entry IsNextLevelNewArea(5)
            // compares against.
            l.Area = new Level.LevelArea("Beach", 2, 1);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 50;
            l.WaveSize = 2;
            l.StartingEnemies = 1;
            l.TotalEnemies = 5;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(20, 40);
            // Only the second of the first six values is set, on the level whose tutorial
            // introduces jittery Lamingtons.
            l.EnemyChance = new Level.EnemyTypeChance(0, 1, 0, 0, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(10, 0, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/beach";
            l.Music = "Music_Beach";
            // Empty second image string. Most tutorials that introduce a kind of Lamington pass
            // one enemy image and an empty string where powerup tutorials pass a second image.
            l.Tutorials.Add(new Level.Tutorial("Jittery Lamingtons will change direction when you hit them, so aim carefully!", "images/enemies/jitter/idle", "", "voice_tut21_1"));
            l.LevelWinMessage = "These Lamingtons are no match for us!";
            l.LevelWinCue = "voice_win21";
            levels.Add(l);

            l = new Level();
            // Blocks with no Tutorials.Add call leave the level's Tutorials as Level provides
            // them.
            l.Area = new Level.LevelArea("Beach", 2, 2);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 150;
            l.WaveSize = 4;
            l.StartingEnemies = 3;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(20, 40);
            l.EnemyChance = new Level.EnemyTypeChance(10, 2, 0, 0, 0, 0, 0.3f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(10, 0, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/beach";
            l.Music = "Music_Beach";
            l.LevelWinMessage = "Crikey, we've found a new weapon!";
            l.LevelWinCue = "voice_win22";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Beach", 2, 3);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 150;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(20, 40);
            l.EnemyChance = new Level.EnemyTypeChance(10, 2, 0, 0, 0, 0, 0.3f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(0, 2, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/beach";
            l.Music = "Music_Beach";
            l.Tutorials.Add(new Level.Tutorial("The Cluster Powerup lets us fire multiple shots at once", "images/powerups/powerup", "images/powerups/powerup_cluster", "voice_tut23_1"));
            l.LevelWinMessage = "This weapon will come in handy!";
            l.LevelWinCue = "voice_win23";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Beach", 2, 4);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(2, 6);
            l.EnemySpeed = new PositiveRange(20, 40);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 0, 0, 0, 0, 0.3f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(5, 2, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/beach";
            l.Music = "Music_Beach";
            l.LevelWinMessage = "We've found the Beach Boss. Time to take him down!";
            l.LevelWinCue = "voice_win24";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Beach", 2, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(20, 40);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 0, 0, 0, 0, 0.3f);
            // In the Beach through Countryside areas, the fifth level is the only one that sets a
            // Boss. Its boss type matches the kind of Lamington that area introduced. The Factory
            // sets a boss on both its fifth and sixth levels, and the Kitchen sets none.
            l.Boss = EnemyBossType.Jitter;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 15);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(5, 2, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/beach";
            l.Music = "Music_Beach";
            // The only boss level with a tutorial apart from the final Factory level.
            l.Tutorials.Add(new Level.Tutorial("If you beat the boss, you'll automatically win the level!", "voice_tut25_1"));
            l.LevelWinMessage = "Streuth! We've just unlocked the Rainforest!";
            l.LevelWinCue = "voice_win25";
            levels.Add(l);

            //Area 3: Rainforest
            l = new Level();
            // Index 10, so the Rainforest starts at level 11.
            l.Area = new Level.LevelArea("Rainforest", 3, 1);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 100;
            l.WaveSize = 3;
            l.StartingEnemies = 3;
            l.TotalEnemies = 3;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(25, 45);
            l.EnemyChance = new Level.EnemyTypeChance(0, 0, 1, 0, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(5, 2, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/rainforest";
            l.Music = "Music_Rainforest";
            // The one Lamington introduction that passes two enemy images instead of an image and
            // an empty string.
            l.Tutorials.Add(new Level.Tutorial("Bipolar Lamingtons change their glow constantly, you'll need to adapt!", "images/enemies/bipolar/idle_happy", "images/enemies/bipolar/idle_angry", "voice_tut31_1"));
            l.LevelWinMessage = "These Lamingtons are no match for us!";
            l.LevelWinCue = "voice_win31";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Rainforest", 3, 2);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(25, 45);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 0, 0, 0, 0.4f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(5, 2, 0, 0, 0);
            l.BackgroundTexture = "images/backgrounds/rainforest";
            l.Music = "Music_Rainforest";
            l.LevelWinMessage = "Crikey, we've found a new weapon!";
            l.LevelWinCue = "voice_win32";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Rainforest", 3, 3);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 3;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(25, 45);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 0, 0, 0, 0.4f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(0, 0, 1, 0, 0);
            l.BackgroundTexture = "images/backgrounds/rainforest";
            l.Music = "Music_Rainforest";
            l.Tutorials.Add(new Level.Tutorial("The Beam Powerup fires a stream of Lamington smackdown!", "images/powerups/powerup", "images/powerups/powerup_beam", "voice_tut33_1"));
            l.LevelWinMessage = "This weapon will come in handy!";
            l.LevelWinCue = "voice_win33";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Rainforest", 3, 4);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(25, 45);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 0, 0, 0, 0.4f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(3, 2, 1, 0, 0);
            l.BackgroundTexture = "images/backgrounds/rainforest";
            l.Music = "Music_Rainforest";
            l.LevelWinMessage = "We've found the Rainforest Boss. Time to take him down!";
            l.LevelWinCue = "voice_win34";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Rainforest", 3, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(25, 45);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 0, 0, 0, 0.4f);
            l.Boss = EnemyBossType.Bipolar;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 15;
            l.PowerupChance = new Level.PowerupTypeChance(3, 2, 1, 0, 0);
            l.BackgroundTexture = "images/backgrounds/rainforest";
            l.Music = "Music_Rainforest";
            l.LevelWinMessage = "Streuth! We've just unlocked the Desert!";
            l.LevelWinCue = "voice_win35";
            levels.Add(l);

            //Area 4: Desert
            l = new Level();
            // Index 15, so the Desert starts at level 16.
            l.Area = new Level.LevelArea("Desert", 4, 1);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 150;
            l.WaveSize = 3;
            l.StartingEnemies = 4;
            l.TotalEnemies = 10;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(30, 50);
            l.EnemyChance = new Level.EnemyTypeChance(0, 0, 0, 5, 0, 0, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 0;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 20;
            l.PowerupChance = new Level.PowerupTypeChance(3, 2, 1, 0, 0);
            l.BackgroundTexture = "images/backgrounds/desert";
            l.Music = "Music_Desert";
            l.Tutorials.Add(new Level.Tutorial("Shooter Lamingtons will block our view, shoot them first!", "images/enemies/shoot/idle", "", "voice_tut41_1"));
            l.LevelWinMessage = "These Lamingtons are no match for us!";
            l.LevelWinCue = "voice_win41";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Desert", 4, 2);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(30, 50);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 0, 0, 0.5f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 20;
            l.PowerupChance = new Level.PowerupTypeChance(3, 2, 1, 0, 0);
            l.BackgroundTexture = "images/backgrounds/desert";
            l.Music = "Music_Desert";
            l.LevelWinMessage = "Crikey, we've found a new weapon!";
            l.LevelWinCue = "voice_win42";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Desert", 4, 3);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(30, 50);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 0, 0, 0.5f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 20;
            l.PowerupChance = new Level.PowerupTypeChance(0, 0, 0, 1, 0);
            l.BackgroundTexture = "images/backgrounds/desert";
            l.Music = "Music_Desert";
            l.Tutorials.Add(new Level.Tutorial("The Explosive Powerup can do big damage to multiple targets!", "images/powerups/powerup", "images/powerups/powerup_explosive", "voice_tut43_1"));
            l.LevelWinMessage = "This weapon will come in handy!";
            l.LevelWinCue = "voice_win43";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Desert", 4, 4);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(30, 50);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 0, 0, 0.5f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 20;
            l.PowerupChance = new Level.PowerupTypeChance(3, 3, 2, 2, 0);
            l.BackgroundTexture = "images/backgrounds/desert";
            l.Music = "Music_Desert";
            l.LevelWinMessage = "We've found the Desert Boss. Time to take him down!";
            l.LevelWinCue = "voice_win44";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Desert", 4, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            // The boss levels in this and the next two areas lower both TakeoverThreshold and
            // TotalEnemies below the level before them. Here they are 200 and 20, against 300 and
            // 30 on the fourth Desert level.
            l.TakeoverThreshold = 200;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(4, 8);
            l.EnemySpeed = new PositiveRange(30, 50);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 0, 0, 0.5f);
            l.Boss = EnemyBossType.Shoot;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 20;
            l.PowerupChance = new Level.PowerupTypeChance(3, 3, 2, 2, 0);
            l.BackgroundTexture = "images/backgrounds/desert";
            l.Music = "Music_Desert";
            l.LevelWinMessage = "Streuth! We've just unlocked the Countryside!";
            l.LevelWinCue = "voice_win45";
            levels.Add(l);

            //Area 5: Countryside
            l = new Level();
            // Index 20, so the Countryside starts at level 21.
            l.Area = new Level.LevelArea("Countryside", 5, 1);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 100;
            l.WaveSize = 3;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(35, 55);
            l.EnemyChance = new Level.EnemyTypeChance(0, 0, 0, 0, 1, 0, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 25;
            l.PowerupChance = new Level.PowerupTypeChance(3, 3, 2, 2, 0);
            l.BackgroundTexture = "images/backgrounds/countryside";
            l.Music = "Music_Countryside";
            l.Tutorials.Add(new Level.Tutorial("Regenerating Lamingtons gain back health if you don't keep shooting them", "images/enemies/regenerate/idle", "", "voice_tut51_1"));
            l.LevelWinMessage = "These Lamingtons are no match for us!";
            l.LevelWinCue = "voice_win51";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Countryside", 5, 2);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 350;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(35, 55);
            l.EnemyChance = new Level.EnemyTypeChance(1, 1, 1, 1, 3, 0, 0.6f);
            l.Boss = EnemyBossType.None;
            // StartingPowerups rises to 2 here and stays 2 through the Factory, except on the
            // first Factory level, which uses 1.
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 25;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 3, 1, 0);
            l.BackgroundTexture = "images/backgrounds/countryside";
            l.Music = "Music_Countryside";
            l.LevelWinMessage = "Crikey, we've found a new weapon!";
            l.LevelWinCue = "voice_win52";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Countryside", 5, 3);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(35, 55);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 0, 0.6f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 25;
            l.PowerupChance = new Level.PowerupTypeChance(0, 0, 0, 0, 1);
            l.BackgroundTexture = "images/backgrounds/countryside";
            l.Music = "Music_Countryside";
            l.Tutorials.Add(new Level.Tutorial("The Freeze Powerup will stop any Lamington for a few seconds", "images/powerups/powerup", "images/powerups/powerup_freeze", "voice_tut53_1"));
            l.LevelWinMessage = "This weapon will come in handy!";
            l.LevelWinCue = "voice_win53";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Countryside", 5, 4);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 300;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(35, 55);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 0, 0.6f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 25;
            l.PowerupChance = new Level.PowerupTypeChance(3, 3, 2, 2, 1);
            l.BackgroundTexture = "images/backgrounds/countryside";
            l.Music = "Music_Countryside";
            l.LevelWinMessage = "We've found the Countryside Boss. Time to take him down!";
            l.LevelWinCue = "voice_win54";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Countryside", 5, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 250;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(3, 6);
            l.EnemySpeed = new PositiveRange(35, 55);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 0, 0.6f);
            l.Boss = EnemyBossType.Regenerate;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 10);
            l.PowerupSpeed = 25;
            l.PowerupChance = new Level.PowerupTypeChance(3, 3, 2, 2, 1);
            l.BackgroundTexture = "images/backgrounds/countryside";
            l.Music = "Music_Countryside";
            l.LevelWinMessage = "Streuth! We've just unlocked the Lamington Factory!";
            l.LevelWinCue = "voice_win55";
            levels.Add(l);

            //Area 6: Factory
            l = new Level();
            // Index 25, so the Factory starts at level 26. It is the only area with six blocks.
            l.Area = new Level.LevelArea("Factory", 6, 1);
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 50;
            l.WaveSize = 3;
            l.StartingEnemies = 3;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(-1, -1);
            l.EnemySpeed = new PositiveRange(40, 60);
            l.EnemyChance = new Level.EnemyTypeChance(0, 0, 0, 0, 0, 1, 0);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 1;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            // The first five Factory levels all use (1, 1, 1, 1, 1) here, and only the final level
            // differs.
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            l.Tutorials.Add(new Level.Tutorial("Teleporting Lamingtons will change location when hit, so aim well!", "images/enemies/teleport/idle", "", "voice_tut61_1"));
            l.LevelWinMessage = "These Lamingtons are no match for us!";
            l.LevelWinCue = "voice_win61";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Factory", 6, 2);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 350;
            l.WaveSize = 4;
            l.StartingEnemies = 4;
            l.TotalEnemies = 30;
            // EnemySpawnTime is (2, 5) on the second through fifth Factory levels, the shortest
            // upper bound in the data.
            l.EnemySpawnTime = new PositiveRange(2, 5);
            l.EnemySpeed = new PositiveRange(40, 60);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 5, 0.7f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            // This block and the next add no tutorial and set no LevelWinMessage or LevelWinCue,
            // so those members keep whatever Level starts with. The final level also sets no win
            // message or cue.
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Factory", 6, 3);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 350;
            l.WaveSize = 4;
            // StartingEnemies 6 is larger than WaveSize 4 on this and the remaining Factory
            // levels.
            l.StartingEnemies = 6;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(2, 5);
            l.EnemySpeed = new PositiveRange(40, 60);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 5, 0.7f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Factory", 6, 4);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            l.TakeoverThreshold = 500;
            l.WaveSize = 4;
            l.StartingEnemies = 6;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(2, 5);
            l.EnemySpeed = new PositiveRange(40, 60);
            // The first value drops to 0 while the sixth rises to 10. No other Factory level
            // differs from the second level's values in this way.
            l.EnemyChance = new Level.EnemyTypeChance(0, 5, 5, 5, 5, 10, 0.7f);
            l.Boss = EnemyBossType.None;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            l.LevelWinMessage = "We've found the Factory Boss. Let's finish this!";
            l.LevelWinCue = "voice_win64";
            levels.Add(l);

            l = new Level();
            l.Area = new Level.LevelArea("Factory", 6, 5);
            l.CompletionCondition = LevelCompletionCondition.Takeover;
            // Follows the boss-level pattern: 200 and 20 here against 500 and 30 on the level
            // before.
            l.TakeoverThreshold = 200;
            l.WaveSize = 4;
            l.StartingEnemies = 6;
            l.TotalEnemies = 20;
            l.EnemySpawnTime = new PositiveRange(2, 5);
            l.EnemySpeed = new PositiveRange(40, 60);
            l.EnemyChance = new Level.EnemyTypeChance(10, 5, 5, 5, 5, 5, 0.7f);
            l.Boss = EnemyBossType.Teleport;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            l.PowerupChance = new Level.PowerupTypeChance(1, 1, 1, 1, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            l.LevelWinMessage = "The Lamington Overlord is here! And he's not happy!";
            l.LevelWinCue = "voice_win65";
            levels.Add(l);

            l = new Level();
            // Index 30 and the last entry. LevelCount is 31, GetLevel(31) returns this level and
            // IsNextLevelNewArea(31) returns false.
            l.Area = new Level.LevelArea("Factory", 6, 6);
            // A ClearScreen level with the largest TakeoverThreshold in the data, 1000. Its
            // positive EnemySpawnTime sets it apart from every other ClearScreen level.
            l.CompletionCondition = LevelCompletionCondition.ClearScreen;
            l.TakeoverThreshold = 1000;
            l.WaveSize = 3;
            // Starts with 10 enemies, against a WaveSize of 3 and TotalEnemies of 30.
            l.StartingEnemies = 10;
            l.TotalEnemies = 30;
            l.EnemySpawnTime = new PositiveRange(4, 6);
            l.EnemySpeed = new PositiveRange(40, 60);
            // Only the first of the six values is nonzero, and the seventh goes back to 0.3f after
            // 0.7f on the earlier Factory levels.
            l.EnemyChance = new Level.EnemyTypeChance(1, 0, 0, 0, 0, 0, 0.3f);
            // The only use of Final. The level before it uses Teleport.
            l.Boss = EnemyBossType.Final;
            l.StartingPowerups = 2;
            l.PowerupSpawnTime = new PositiveRange(5, 8);
            l.PowerupSpeed = 30;
            l.PowerupChance = new Level.PowerupTypeChance(2, 2, 2, 2, 1);
            l.BackgroundTexture = "images/backgrounds/factory";
            l.Music = "Music_Factory";
            l.Tutorials.Add(new Level.Tutorial("Oh no, he can only be damaged when there are no other Lamingtons around!", "voice_tut66_1"));
            // Last Add. A block appended after it becomes level 32 without renumbering earlier
            // levels, and IsNextLevelNewArea(31) would then compare against it instead of
            // returning false.
            levels.Add(l);
        }
    }
}
