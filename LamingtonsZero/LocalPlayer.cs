/*
 * Holds the player's two weapons and steers their crosshairs from controller or mouse input each
 * frame. Initialize places the player, takes a left and a right Weapon from the pool at the bottom
 * screen corners and adds them to the world. OnDestroy flags both weapons for removal and OnReset
 * clears the references, so Initialize must run before Update or the crosshair properties are
 * used. Update skips input while a hit timer runs, picks the one-player or two-player input path
 * by play mode, and stops both weapons once the level is ending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.World;

namespace Lamingtons_Zero
{
    public class LocalPlayer : WorldObject
    {
        const float MAX_SPEED = 150;
        /// <summary>
        /// With this set to 0, OnHit leaves the timer at 0, so IsIncapacitated stays false and
        /// input is not paused.
        /// </summary>
        const float HIT_INCAP_TIME = 0;

        Weapon leftWeapon;
        Weapon rightWeapon;

        float hitIncapTimeRemaining = 0;

        public Vector3 LeftCrosshairPos
        {
            get { return leftWeapon.CrosshairPos; }
        }
        public Vector3 RightCrosshairPos
        {
            get { return rightWeapon.CrosshairPos; }
        }

        public Weapon LeftWeapon
        {
            get { return leftWeapon; }
        }
        public Weapon RightWeapon
        {
            get { return rightWeapon; }
        }

        public bool IsIncapacitated
        {
            get { return hitIncapTimeRemaining > 0; }
        }

        public LocalPlayer()
            : base()
        {
           
        }

        public override void OnReset()
        {
            IsCollidable = false;

            hitIncapTimeRemaining = 0;

            leftWeapon = null;
            rightWeapon = null;
        }

        public void Initialize(Vector3 startPos)
        {
            WorldTranslation = startPos;

            // In two-player mode each weapon gets an end point at half the game area's minimum or
            // maximum X. Otherwise both end points stay at the origin.
            Vector3 leftEnd = Vector3.Zero;
            Vector3 rightEnd = Vector3.Zero;
            if(MyGameCore.GameManager.PlayMode == PlayMode.TwoPlayer)
            {
                leftEnd = new Vector3(MyGameCore.GameManager.GameArea.AreaMin.X*0.5f, 0, 0);
                rightEnd = new Vector3(MyGameCore.GameManager.GameArea.AreaMax.X*0.5f, 0, 0);
            }


            Viewport v = GameCore.Viewport;
            // Weapons sit 0.3 units nearer along Z than the camera position. Their world positions
            // come from the bottom-left and bottom-right viewport corners.
            float distToWeapon = GameCore.Camera.Position.Z-0.3f;

            Vector3 leftWorld = GameCore.Camera.GetWorldPos(new Vector2(v.X, v.Y + v.Height), distToWeapon);
            leftWeapon = GameCore.PoolManager.Get<Weapon>();
            leftWeapon.Initialize(leftWorld, leftEnd, WeaponSide.Left);
            GameCore.WorldManager.AddWorldObject(leftWeapon);

            Vector3 rightWorld = GameCore.Camera.GetWorldPos(new Vector2(v.X+v.Width, v.Y + v.Height), distToWeapon);
            rightWeapon = GameCore.PoolManager.Get<Weapon>();
            rightWeapon.Initialize(rightWorld, rightEnd, WeaponSide.Right);
            GameCore.WorldManager.AddWorldObject(rightWeapon);
        }

        /// <summary>
        /// Both weapons are only flagged here. The references are then dropped so that the reused
        /// player holds no stale weapons.
        /// </summary>
        public override void OnDestroy()
        {
            leftWeapon.ReadyToDestroy = true;
            rightWeapon.ReadyToDestroy = true;

            leftWeapon = null;
            rightWeapon = null;
        }

        public void OnHit(Vector3 hitPos)
        {
            hitIncapTimeRemaining = HIT_INCAP_TIME;

            MyGameCore.GameManager.GameplayScreen.HUD.DoSplat(hitPos);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The timer keeps falling below zero once it has expired; only its sign matters.
            hitIncapTimeRemaining -= gameTime.GetElapsedSeconds();
            if (hitIncapTimeRemaining > 0)
                return;

            if (MyGameCore.GameManager.PlayMode == PlayMode.OnePlayer)
                UpdateInputOnePlayer(gameTime);
            else
                UpdateInputTwoPlayer(gameTime);

            if (MyGameCore.GameManager.GameplayScreen.LevelEnding)
            {
                leftWeapon.StopFiring();
                rightWeapon.StopFiring();
            }
        }

        private Vector3 NewCrosshairPos(Vector3 oldCrosshairPos, Vector2 inputPos, GameTime gameTime)
        {
            // Input is scaled by MAX_SPEED per second: a full stick (length 1) held for 0.1 s
            // moves the crosshair 15 units before it is clamped to the game area ellipse.
            Vector3 newPos = oldCrosshairPos + (inputPos*MAX_SPEED*gameTime.GetElapsedSeconds()).ToVector3();

            MyGameCore.GameManager.GameArea.ClampToAreaEllipse(ref newPos);

            return newPos;
        }

        private void UpdateInputOnePlayer(GameTime gameTime)
        {
            InputManager input = GameCore.InputManager;

            if (input.UseController)
            {
                // Both thumbsticks move the same crosshair in turn, each step clamped, and the
                // right weapon then copies it, so one player aims both weapons at one point.
                leftWeapon.CrosshairPos = NewCrosshairPos(leftWeapon.CrosshairPos, input.LeftThumbstick(PlayerIndex.One), gameTime);
                leftWeapon.CrosshairPos = NewCrosshairPos(leftWeapon.CrosshairPos, input.RightThumbstick(PlayerIndex.One), gameTime);

                rightWeapon.CrosshairPos = leftWeapon.CrosshairPos;

                if (input.IsButtonPress(Buttons.LeftTrigger, PlayerIndex.One))
                    leftWeapon.StartFiring();
                else if (input.IsButtonRelease(Buttons.LeftTrigger, PlayerIndex.One))
                    leftWeapon.StopFiring();

                if (input.IsButtonPress(Buttons.RightTrigger, PlayerIndex.One))
                    rightWeapon.StartFiring();
                else if (input.IsButtonRelease(Buttons.RightTrigger, PlayerIndex.One))
                    rightWeapon.StopFiring();
            }
            else
            {
                Vector2 mousePos = input.MousePos;
                // The mouse is unprojected at the camera's absolute Z distance and then clamped to
                // the same ellipse as stick input.
                Vector3 worldMouse = GameCore.Camera.GetWorldPos(mousePos, System.Math.Abs(GameCore.Camera.Position.Z));
                MyGameCore.GameManager.GameArea.ClampToAreaEllipse(ref worldMouse);

                leftWeapon.CrosshairPos = worldMouse;
                rightWeapon.CrosshairPos = worldMouse;

                GameCore.Debugging.DrawString(mousePos.ToString(), new Vector2(600, 200));

                // The left button fires the left weapon and the right button the right one, each
                // starting on press and stopping on release.
                if (input.IsMouseButtonLeftPress)
                    leftWeapon.StartFiring();
                else if (input.IsMouseButtonLeftRelease)
                    leftWeapon.StopFiring();

                if (input.IsMouseButtonRightPress)
                    rightWeapon.StartFiring();
                else if (input.IsMouseButtonRightRelease)
                    rightWeapon.StopFiring();
            }
        }

        private void UpdateInputTwoPlayer(GameTime gameTime)
        {
            InputManager input = GameCore.InputManager;

            // Each player drives one crosshair with both sticks, and that player's right trigger
            // fires the matching weapon.
            leftWeapon.CrosshairPos = NewCrosshairPos(leftWeapon.CrosshairPos, input.LeftThumbstick(PlayerIndex.One), gameTime);
            leftWeapon.CrosshairPos = NewCrosshairPos(leftWeapon.CrosshairPos, input.RightThumbstick(PlayerIndex.One), gameTime);

            rightWeapon.CrosshairPos = NewCrosshairPos(rightWeapon.CrosshairPos, input.LeftThumbstick(PlayerIndex.Two), gameTime);
            rightWeapon.CrosshairPos = NewCrosshairPos(rightWeapon.CrosshairPos, input.RightThumbstick(PlayerIndex.Two), gameTime);

            if (input.IsButtonPress(Buttons.RightTrigger, PlayerIndex.One))
                leftWeapon.StartFiring();
            else if (input.IsButtonRelease(Buttons.RightTrigger, PlayerIndex.One))
                leftWeapon.StopFiring();

            if (input.IsButtonPress(Buttons.RightTrigger, PlayerIndex.Two))
                rightWeapon.StartFiring();
            else if (input.IsButtonRelease(Buttons.RightTrigger, PlayerIndex.Two))
                rightWeapon.StopFiring();
        }
    }
}
