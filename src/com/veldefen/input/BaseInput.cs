using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// Shared state of the touch-style inputs: a still press held for SHOT_LOCK_TIME starts aiming,
    /// a drag pans the camera, two fingers move and zoom it.
    /// </summary>
    public abstract class BaseInput : IInput
    {
        /// <summary>
        /// Seconds a press must stay still before it starts aiming.
        /// </summary>
        protected const float SHOT_LOCK_TIME = 0.3f;

        protected readonly ICameraInput cameraInput;
        protected readonly IPlayerInput playerInput;
        protected readonly IGuide guide;

#if DEVELOPMENT
        protected DebugCircle debugCircle;
#endif

        protected State inputState;
        protected float touchStartedTime;
        protected Vector2 firstFingerInitialPosition;
        protected float turnBackTime;
        protected bool enableSingleFingerInput = true;

        // 0.3 inch: an aim released closer than this to the press point is cancelled
        protected float CancelDistance => Screen.dpi * 0.3f;

        // 0.1 inch of drift turns a press into a camera pan
        protected float FirstFingerThreshold => Screen.dpi * 0.1f;

        // a drag of 30 % of the screen height past CancelDistance is full power
        private float MaxDeltaDistance => Screen.height * 0.3f;

        protected BaseInput(ICameraInput cameraInput, IPlayerInput playerInput, IGuide guide)
        {
            this.cameraInput = cameraInput;
            this.playerInput = playerInput;
            this.guide = guide;
        }

        public abstract void InputUpdate(float dt);

        public void EnableHUD(bool enable)
        {
            SwitchInputStateTo(enable ? State.FREE : State.BLOCKED);
        }

        public void EnableShotInput(bool enable)
        {
            enableSingleFingerInput = enable;
        }

        public void EnableInput()
        {
            SwitchInputStateTo(State.FREE);
        }

        public void DisableInput()
        {
            SwitchInputStateTo(State.BLOCKED);
        }

        protected void SwitchInputStateTo(State newState)
        {
            inputState = newState;
        }

        protected Vector2 CalculateDeltaVector(Vector2 currentPosition, Vector2 initialPosition)
        {
            var delta = initialPosition - currentPosition;
            delta *= 1f - CancelDistance / delta.magnitude;
            delta /= MaxDeltaDistance;
            delta = Vector2.ClampMagnitude(delta, 1f);
            return (GamePrefManager.AreControlsInverted() ? 1 : -1) * delta;
        }

        protected enum State
        {
            FREE,
            DECIDING,
            FRONTAL_READY_TO_CANCEL,
            READY_TO_CANCEL,
            ONE_FINGER,
            TWO_FINGERS,
            CAMERA_ONE_FINGER,
            BLOCKED
        }
    }
}
