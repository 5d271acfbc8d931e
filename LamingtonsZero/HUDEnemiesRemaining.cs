/*
 * Shows a large centred "N TO GO" counter while the current level's completion condition is
 * Takeover, and nothing otherwise. Update rereads the gameplay screen each frame and sets the
 * text, its position, background width and colour. Draw uses only these cached fields. The counter
 * starts pulsing once few enemies are left.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix.Helper;
using ObdaRix;
#endregion

namespace Lamingtons_Zero
{
    class HUDEnemiesRemaining : HUDObject
    {
        const int YOFFSET = 50;

        string text;
        Vector2 position;
        Color color;
        /// <summary>
        /// Set only by Update; while false, Draw outputs nothing and the other fields keep their
        /// last values.
        /// </summary>
        bool drawText;

        /// <summary>
        /// Width of the box behind the text: never under 200, and otherwise the text width plus 40
        /// (20 on each side).
        /// </summary>
        int backgroundWidth;

        public HUDEnemiesRemaining(HUD hud, float zDepth, string _name)
            : base(hud, zDepth, _name)
        {
            text = "";
            position = new Vector2(GameCore.TitleSafeArea.X, GameCore.TitleSafeArea.Y + YOFFSET);
            color = Color.White;
            drawText = false;
        }

        public override void Update(GameTime gameTime)
        {
            GameplayScreen gameplayScreen = MyGameCore.GameManager.GameplayScreen;
            drawText = (gameplayScreen.CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover);

            if (drawText)
            {
                Rectangle titleSafeArea = GameCore.TitleSafeArea;
                text = gameplayScreen.EnemiesRemaining.ToString() + " TO GO";
                position = new Vector2(titleSafeArea.X + titleSafeArea.Width * 0.5f, titleSafeArea.Y);

                // Example: text measuring 150 gives max(200, 190) = 200; text measuring 300 gives
                // 340.
                backgroundWidth = (int)Math.Max(200, HUD.FontLarge.MeasureString(text).X + 40);

                // Float division, so a TotalEnemies of zero gives Infinity or NaN rather than an
                // exception; NaN fails the comparison below, leaving the EnemiesRemaining check to
                // decide.
                float fractionRemaining = (float)gameplayScreen.EnemiesRemaining / (float)gameplayScreen.CurrentLevel.TotalEnemies;
                // The pulse applies at or below 20% remaining, or with one or no enemy left.
                // Example: 2 of 10 gives 0.2, so it pulses; 3 of 10 stays fully opaque.
                float alpha = (fractionRemaining <= 0.2f || gameplayScreen.EnemiesRemaining <= 1) ? Utils.GetPulseInterpolation(0.3f, gameTime, 0.3f, 1f) : 1f;
                color = new Color(Color.White, alpha);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (drawText)
            {
                HUD.DrawTextCentered(HUD.FontLarge, text, position, backgroundWidth, color);
            }
        }
    }
}
