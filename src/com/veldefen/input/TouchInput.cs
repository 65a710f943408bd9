/*
 * Turns each frame's touches into camera moves, pinch zoom and shot aiming through a state machine
 * that InputUpdate advances once per call. A press begins in FREE and waits in DECIDING, which
 * picks a one-finger camera drag, a two-finger pinch, or, after the finger rests long enough, the
 * aim flow FRONTAL_READY_TO_CANCEL, ONE_FINGER, then a shot or a cancel. The three ring buffers
 * share the single touchIndex, so each is replaced and the index zeroed just before the state that
 * fills it begins; on release their sums drive the swipe fling calls. Aim cancels park the state
 * in BLOCKED until the callback handed to AimCancel sets FREE.
 */
using System.Linq;
using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// Touch input handling
    /// </summary>
    public class TouchInput : BaseInput
    {
        /// <summary>
        /// Slot count of every ring buffer, so a release fling sums at most the last 10 frames.
        /// </summary>
        private const int NUMBER_OF_AVERAGE_TOUCHES = 10;
        /// <summary>
        /// Write index for whichever buffer the current state fills; it wraps to 0 at the length,
        /// so the 11th frame overwrites slot 0.
        /// </summary>
        private int touchIndex;
        /// <summary>
        /// One-finger drag frames kept for the release swipe. A new array holds default Touch
        /// values with zero deltas, so a drag shorter than 10 frames sums only its real frames.
        /// </summary>
        private Touch[] touches = new Touch[NUMBER_OF_AVERAGE_TOUCHES];
        /// <summary>
        /// Per-frame change in finger spread and that frame's time, filled in TWO_FINGERS; new
        /// arrays replace these on each pinch start so an earlier pinch adds nothing.
        /// </summary>
        private float[] deltaMagnitudes = new float[NUMBER_OF_AVERAGE_TOUCHES];
        private float[] deltaMagnitudeTimes = new float[NUMBER_OF_AVERAGE_TOUCHES];

        public TouchInput(ICameraInput camController, IPlayerInput player, IGuide guide) : base(camController, player,
            guide)
        {
        }

        /// <summary>
        /// dt is read only to count down turnBackTime; everything else comes from Input and
        /// timeSinceLevelLoad.
        /// </summary>
        public override void InputUpdate(float dt)
        {
            switch (inputState)
            {
                case State.FREE:
                    // Only a touch in its Began phase starts a press. A tap count of 2 recentres
                    // the camera and leaves the state FREE.
                    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        if (Input.GetTouch(0).tapCount == 2)
                        {
                            cameraInput.ReturnToBestPosition(null);
                        }
                        else
                        {
                            touchStartedTime = Time.timeSinceLevelLoad;
                            firstFingerInitialPosition = Input.GetTouch(0).position;

                            // A second finger already down as the first lands goes straight to the
                            // pinch, skipping DECIDING.
                            if (Input.touchCount > 1
                                && (Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Moved ||
                                    Input.GetTouch(1).phase == TouchPhase.Stationary))
                            {
                                deltaMagnitudes = new float[NUMBER_OF_AVERAGE_TOUCHES];
                                deltaMagnitudeTimes = new float[NUMBER_OF_AVERAGE_TOUCHES];
                                touchIndex = 0;
                                SwitchInputStateTo(State.TWO_FINGERS);
                            }
                            else
                            {
                                SwitchInputStateTo(State.DECIDING);
                            }
                        }

                        // Stopping a still-gliding camera moves touchStartedTime 0.3 s later, so
                        // the hold needed before aiming grows by 0.3 s: a press at 5.0 counts its
                        // lock from 5.3.
                        if (cameraInput.CancelAnyFreeMovement())
                        {
                            touchStartedTime += 0.3f;
                        }
                    }

                    break;
                case State.DECIDING:
                    // A second finger outranks every other DECIDING check, even after some
                    // one-finger movement.
                    if (Input.touchCount > 1
                        && (Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Moved ||
                            Input.GetTouch(1).phase == TouchPhase.Stationary))
                    {
                        deltaMagnitudes = new float[NUMBER_OF_AVERAGE_TOUCHES];
                        deltaMagnitudeTimes = new float[NUMBER_OF_AVERAGE_TOUCHES];
                        touchIndex = 0;
                        SwitchInputStateTo(State.TWO_FINGERS);
                        break;
                    }

                    // The finger went up on a frame this state did not see (a blocked guide returned,
                    // or the pause menu held the update), so no touch is left to read.
                    if (Input.touchCount == 0)
                    {
                        SwitchInputStateTo(State.FREE);
                        break;
                    }

                    // Leaving FirstFingerThreshold before the lock time passes makes the press a
                    // camera drag.
                    if (Vector2.Distance(Input.GetTouch(0).position, firstFingerInitialPosition) > FirstFingerThreshold)
                    {
                        touches = new Touch[NUMBER_OF_AVERAGE_TOUCHES];
                        touchIndex = 0;
                        SwitchInputStateTo(State.CAMERA_ONE_FINGER);
                        break;
                    }

                    // Staying within FirstFingerThreshold for longer than SHOT_LOCK_TIME, with
                    // single-finger input on, begins aiming.
                    if (enableSingleFingerInput && Time.timeSinceLevelLoad - touchStartedTime > SHOT_LOCK_TIME)
                    {
                        if (guide != null)
                        {
                            guide.CompletePressDown();

                            // Returning leaves the state in DECIDING, so while the guide blocks
                            // the shot, CompletePressDown and this check repeat every frame the
                            // finger stays down.
                            if (guide.IsShotBlocked())
                            {
                                return;
                            }
                            
                            // Zero means no countdown runs in FRONTAL_READY_TO_CANCEL; only a
                            // return from ONE_FINGER sets one.
                            turnBackTime = 0f;

                            SwitchInputStateTo(State.FRONTAL_READY_TO_CANCEL);
                            playerInput.ShotInputStarted();
                            // PrepareForShot waits for the camera's callback, after
                            // ShotInputStarted has already run.
                            cameraInput.ShowBallForShot(() =>
                            {
                                playerInput.PrepareForShot();
                            });
                        }
                        else
                        {
                            turnBackTime = 0f;
                            
                            SwitchInputStateTo(State.FRONTAL_READY_TO_CANCEL);
                            playerInput.ShotInputStarted();
                            cameraInput.ShowBallForShot(() =>
                            {
                                playerInput.PrepareForShot();
                            });
                        }
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        SwitchInputStateTo(State.FREE);
                    }

                    break;
                case State.FRONTAL_READY_TO_CANCEL:
                    // The aim is held at zero each frame while the finger rests near its start
                    // point.
                    playerInput.Aim(Vector2.zero);

                    // touchCount is tested first so GetTouch(0) is never read with no touches.
                    if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        // BLOCKED holds off new presses until the cancel callback frees the input.
                        SwitchInputStateTo(State.BLOCKED);
                        guide?.CancelTouch();

                        playerInput.AimCancel(() =>
                        {
                            SwitchInputStateTo(State.FREE);
                        });
                    }
                    else if (Vector2.Distance(Input.GetTouch(0).position, firstFingerInitialPosition) > CancelDistance)
                    {
                        SwitchInputStateTo(State.ONE_FINGER);
                    }
                    else if (turnBackTime != 0f)
                    {
                        // Set only on a return from ONE_FINGER: after SHOT_LOCK_TIME seconds
                        // resting near the start, the aim is cancelled without lifting and the
                        // flow drops to READY_TO_CANCEL.
                        turnBackTime -= dt;
                        if (turnBackTime <= 0f)
                        {
                            playerInput.AimCancel(null);
                            SwitchInputStateTo(State.READY_TO_CANCEL);
                            turnBackTime = 0f;
                        }
                    }

                    break;
                case State.READY_TO_CANCEL:
                    playerInput.Aim(Vector2.zero);

                    // Lifting here needs no AimCancel, because the aim was already cancelled on
                    // the way in.
                    if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        guide?.CancelTouch();

                        SwitchInputStateTo(State.FREE);
                    }
                    else if (Vector2.Distance(Input.GetTouch(0).position, firstFingerInitialPosition) > CancelDistance)
                    {
                        // Dragging out again restarts the aim; the ball is not shown again, so
                        // PrepareForShot runs at once.
                        playerInput.ShotInputStarted();
                        playerInput.PrepareForShot();
                        SwitchInputStateTo(State.ONE_FINGER);
                    }

                    break;
                case State.ONE_FINGER:
                    // Back within CancelDistance: lifting cancels the aim, holding returns to the
                    // frontal state with a countdown.
                    if (Input.touchCount > 0 && Vector2.Distance(Input.GetTouch(0).position, firstFingerInitialPosition) <= CancelDistance)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            SwitchInputStateTo(State.BLOCKED);
                            
                            guide?.CancelTouch();

                            playerInput.AimCancel(() =>
                            {
                                SwitchInputStateTo(State.FREE);
                            });
                        }
                        else
                        {
                            // Can cancel shoot only if AIM vector is 0
                            turnBackTime = SHOT_LOCK_TIME;
                            SwitchInputStateTo(State.FRONTAL_READY_TO_CANCEL);
                        }
                    }
                    else if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        // A touch that vanished without an Ended frame is taken as a cancel, never
                        // a shot.
                        if (Input.touchCount == 0)
                        {
                            SwitchInputStateTo(State.BLOCKED);
                            
                            guide?.CancelTouch();

                            playerInput.AimCancel(() =>
                            {
                                SwitchInputStateTo(State.FREE);
                            });
                        }
                        else
                        {
                            // The shot vector comes from the release point against the start
                            // point; a true result from Shoot waits in BLOCKED, false frees the
                            // input at once.
                            SwitchInputStateTo(playerInput.Shoot(CalculateDeltaVector(Input.GetTouch(0).position, firstFingerInitialPosition)) ? State.BLOCKED : State.FREE);
                        }
                    }
                    else
                    {
                        // Live aim from the current offset each frame the finger stays outside
                        // CancelDistance.
                        playerInput.Aim(CalculateDeltaVector(Input.GetTouch(0).position, firstFingerInitialPosition));
                    }

                    break;
                case State.TWO_FINGERS:
                    // The pinch ends with no touches, or with the first finger ended and the
                    // second absent or ended; short-circuiting reads GetTouch(1) only when two
                    // touches exist.
                    if (Input.touchCount == 0 || (Input.GetTouch(0).phase == TouchPhase.Ended &&
                        (Input.touchCount == 1 || Input.GetTouch(1).phase == TouchPhase.Ended)))
                    {
                        // deltaMagnitudeSum is the total change in finger spread over the last 10
                        // frames and deltaTimeSum the total time those two-finger frames took,
                        // passed on for the release zoom fling.
                        float deltaMagnitudeSum = deltaMagnitudes.Sum();
                        float deltaTimeSum = deltaMagnitudeTimes.Sum();

                        SwitchInputStateTo(State.FREE);
                        cameraInput.SwipeZoom(deltaMagnitudeSum, deltaTimeSum);
                    }
                    else
                    {
                        // Two fingers pan by how far their midpoint moved and zoom by how much
                        // their spread changed.
                        if (Input.touchCount == 2)
                        {
                            var deltaPosition = GetDeltaPosition(Input.GetTouch(0), Input.GetTouch(1));
                            var deltaMagnitude = GetDeltaMagnitude(Input.GetTouch(0), Input.GetTouch(1));

                            // The first touch's deltaTime stands for the frame time of both
                            // fingers.
                            deltaMagnitudeTimes[touchIndex] = Input.GetTouch(0).deltaTime;
                            deltaMagnitudes[touchIndex++] = deltaMagnitude;

                            if (touchIndex == deltaMagnitudes.Length)
                            {
                                touchIndex = 0;
                            }

                            cameraInput.MoveAndZoom(deltaPosition, deltaMagnitude);
                        }
                        else if (Input.touchCount == 1)
                        {
                            //We got inconsistent movement. One finger gets lifted up, but not the second one.
                            //Register that touch as almost zero magnitude
                            deltaMagnitudeTimes[touchIndex] = Input.GetTouch(0).deltaTime;
                            deltaMagnitudes[touchIndex++] = 0f;

                            if (touchIndex == deltaMagnitudes.Length)
                            {
                                touchIndex = 0;
                            }

                            // The remaining finger pans alone, with no zoom.
                            cameraInput.MoveAndZoom(Input.GetTouch(0).deltaPosition, 0f);
                        }
                    }

                    break;
                case State.CAMERA_ONE_FINGER:
                    // On release the stored drag deltas and times are summed for a possible fling.
                    if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        var sumPosition = Vector2.zero;
                        float sumTime = 0f;

                        foreach (var t in touches)
                        {
                            sumPosition += t.deltaPosition;
                            sumTime += t.deltaTime;
                        }

                        // Only a summed move above FirstFingerThreshold flings; a short or slow
                        // drag just stops.
                        if (sumPosition.magnitude > FirstFingerThreshold)
                        {
                            cameraInput.SwipeMove(sumPosition, sumTime);
                        }

                        SwitchInputStateTo(State.FREE);
                    }
                    else
                    {
                        cameraInput.Move(Input.GetTouch(0).deltaPosition);

                        // The frame is stored for the release sum, overwriting the oldest slot
                        // once 10 are filled.
                        touches[touchIndex++] = Input.GetTouch(0);
                        if (touchIndex == touches.Length)
                        {
                            touchIndex = 0;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Midpoint movement since last frame: finger 0 at (10,0) after moving (2,0) and finger 1
        /// still at (30,0) give midpoints 20 now and 19 before, so (1,0).
        /// </summary>
        private static Vector2 GetDeltaPosition(Touch touchZero, Touch touchOne)
        {
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            Vector2 currentPosition = (touchOne.position + touchZero.position)/2f;
            Vector2 lastPosition = (touchZeroPrevPos + touchOnePrevPos)/2f;
            
            return currentPosition - lastPosition;
        }

        /// <summary>
        /// Change in distance between the fingers since last frame, positive when spreading: the
        /// same touches give 20 now against 22 before, so -2.
        /// </summary>
        private static float GetDeltaMagnitude(Touch touchZero, Touch touchOne)
        {
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            float lastMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            return (touchZero.position - touchOne.position).magnitude - lastMagnitude;
        }
    }
}
