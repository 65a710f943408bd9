using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace com.veldefen.input
{
    public class StandaloneInput : IInput, IExtendedInput
    {
        #region Common

        // Zoom constant
        private const float ZOOM_SPEED = 200;

        // Translate constant
        private const float MOVE_SPEED = 1200;

        // Minimum delta distance. Need to control precise of the touch screen
        private readonly float cancelDistance;
        private readonly float maxDeltaDistance;
        
        private Vector2 initialMousePosition;

        private readonly ICameraInput camera;
        private readonly IPlayerInput player;
        private readonly IGuide guide;

        #endregion

        #region MouseInput

        private State state;

        #endregion

        #region AimInput

        private bool shotEnabled;

        #endregion

        #region EditorMod

#if DEVELOPMENT
        private DebugCircle debugCircle;
#endif

        #endregion

        private int currentIndex;
        private readonly Vector2[] aimVectors = new Vector2[10];
        private Vector2 aimVector;

        private float zoom;
        private Vector2 move;

        private static int aimCoefficient;

        public StandaloneInput(ICameraInput camera, IPlayerInput player, IGuide guide)
        {
            //0.3 inch
            cancelDistance = Screen.dpi * 0.3f;
            maxDeltaDistance = Screen.height * 0.3f;

            shotEnabled = true;
            this.player = player;
            this.guide = guide;
            this.camera = camera;
        }
        public void SetEditorDebugTools(DebugCircle debugCircle)
        {
#if DEVELOPMENT
            this.debugCircle = debugCircle;
#endif
            camera.SetCameraToInitialPositionDebug();
        }

        public void EnableHUD(bool enable)
        {
            SwitchState(enable ? State.FREE : State.BLOCKED);
        }

        public void EnableShotInput(bool enable)
        {
            shotEnabled = enable;
        }

        public void EnableInput()
        {
            SwitchState(State.FREE);
        }
        
        public void DisableInput()
        {
            SwitchState(State.BLOCKED);
        }

        #region UserInput

        public void InputUpdate(float dt)
        {
            HandleMouseInput();

            if (state is State.FREE or State.CAMERA or State.AIM)
            {
                if (Mathf.Abs(zoom) > 0)
                {
                    camera.Zoom(zoom * ZOOM_SPEED * dt);
                }

                if (move.sqrMagnitude > 0)
                {
                    camera.Move(MOVE_SPEED * dt * move);
                }

                if (state == State.AIM)
                {
                    player.Aim(aimVector);
                }
            }
        }

        private void HandleMouseInput()
        {
            if (Mouse.current == null)
            {
                return;
            }

            var value = Mouse.current.position.ReadValue();

            switch (state)
            {
                case State.FREE:
                    if (shotEnabled && Mouse.current.leftButton.wasPressedThisFrame)
                    {
                        initialMousePosition = Mouse.current.position.ReadValue();
                        AimStartInternal();
                    }
                    else if (Mouse.current.rightButton.wasPressedThisFrame)
                    {
                        initialMousePosition = Mouse.current.position.ReadValue();
                        SwitchState(State.CAMERA);
                    }

                    break;
                case State.CAMERA:
                    if (Mouse.current.rightButton.isPressed)
                    {
                        var delta = value - initialMousePosition;
                        camera.Move(delta);

                        initialMousePosition = value;
                    }
                    else
                    {
                        SwitchState(State.FREE);
                    }

                    break;
                case State.AIM:
                    if (Mouse.current.rightButton.wasPressedThisFrame)
                    {
                        AimCancelInternal();
                        break;
                    }

                    bool isCanceled = Vector2.SqrMagnitude(value - initialMousePosition) <= cancelDistance * cancelDistance;
                    if (Mouse.current.leftButton.isPressed)
                    {
                        aimVector = isCanceled ? Vector2.zero : CalculateDeltaVector(value, initialMousePosition);
                    }

                    if (Mouse.current.leftButton.wasReleasedThisFrame)
                    {
                        if (isCanceled)
                        {
                            AimCancelInternal();
                        }
                        else
                        {
                            ShotInternal();
                        }
                    }

                    break;
                case State.BLOCKED:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SwitchState(State newState)
        {
            state = newState;
        }

        private Vector2 CalculateDeltaVector(Vector2 currentPosition, Vector2 initialPosition)
        {
            var delta = initialPosition - currentPosition;
            delta *= 1f - cancelDistance / delta.magnitude;
            delta /= maxDeltaDistance;
            delta = Vector2.ClampMagnitude(delta, 1f);
            return AimCoefficient() * delta;
        }

        private static int AimCoefficient()
        {
            return aimCoefficient;
        }

        #endregion

        public void Zoom(float value)
        {
            zoom = value;
        }

        public void Move(Vector2 value)
        {
            move = value;
        }

        public void CenterCamera()
        {
            if (state is State.FREE or State.CAMERA)
            {
                camera.ReturnToBestPosition(null);
            }
        }

        #region Shooting

        public void AimStart(Vector2 readValue)
        {
            if (state == State.FREE && shotEnabled)
            {
                AimStartInternal();

                for (int i = 0; i < aimVectors.Length; i++)
                {
                    aimVectors[i] = readValue;
                }
                currentIndex = 1; // 0 vector already calculated
            }
        }

        public void AimCancel()
        {
            if (state == State.AIM)
            {
                AimCancelInternal();
            }
        }

        public void Aim(Vector2 value)
        {
            if (state == State.AIM)
            {
                aimVectors[currentIndex] = value;
                currentIndex++;

                if (currentIndex == aimVectors.Length)
                {
                    currentIndex = 0;
                }

                Vector2 sum = Vector2.zero;

                for (int i = 0; i < aimVectors.Length; i++)
                {
                    sum += aimVectors[i];
                }

                aimVector = AimCoefficient() * sum / aimVectors.Length;
            }
        }

        public void Shot()
        {
            if (state == State.AIM)
            {
                ShotInternal();
            }
        }
        
        private void AimStartInternal()
        {
            aimCoefficient = GamePrefManager.AreControlsInverted() ? 1 : -1;

            SwitchState(State.AIM);

            aimVector = Vector2.zero;
            player.ShotInputStarted();
            camera.ShowBallForShot(() =>
            {
                player.PrepareForShot();
            });
        }

        private void AimCancelInternal()
        {
            SwitchState(State.FREE);

            guide?.CancelTouch();

            player.AimCancel(null);
        }

        private void ShotInternal()
        {
            SwitchState(player.Shoot(aimVector) ? State.BLOCKED : State.FREE);
        }

        #endregion

        private enum State
        {
            FREE = 0,
            
            CAMERA = 1,
            
            AIM = 2,
            
            BLOCKED = 3
        }
    }
}
