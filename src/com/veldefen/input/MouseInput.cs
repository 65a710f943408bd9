using UnityEngine;

namespace com.veldefen.input
{
    public class MouseInput : BaseInput
    {
        private const float MOUSE_DOUBLE_TAP_THRESHOLD = 20;
        private const float MOUSE_DOUBLE_TAP_TIME_THRESHOLD = 0.5f;
        
        private Vector2 lastMousePosition;

        public MouseInput(ICameraInput camController, IPlayerInput player, IGuide guide) : base(camController, player, guide)
        {

        }
        
        public override void InputUpdate(float dt)
        {
            switch (inputState)
            {
                case State.FREE:
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (touchStartedTime + MOUSE_DOUBLE_TAP_TIME_THRESHOLD > Time.timeSinceLevelLoad
                            && Vector2.Distance(Input.mousePosition, firstFingerInitialPosition) < MOUSE_DOUBLE_TAP_THRESHOLD)
                        {
                            cameraInput.ReturnToBestPosition(null);
                        }
                        else
                        {
#if DEVELOPMENT
                            if (debugCircle != null)
                            {
                                debugCircle.SetPosition(Input.mousePosition);
                            }
#endif

                            touchStartedTime = Time.timeSinceLevelLoad;
                            firstFingerInitialPosition = Input.mousePosition;
                            SwitchInputStateTo(State.DECIDING);
                        }
                    }

                    break;
                case State.DECIDING:
                    // The button went up on a frame this state did not see (a blocked guide returned,
                    // or the pause menu held the update), so the press is over.
                    if (!Input.GetMouseButton(0))
                    {
                        SwitchInputStateTo(State.FREE);
                        break;
                    }

                    if (Input.GetKey(KeyCode.LeftControl))
                    {
                        lastMousePosition = firstFingerInitialPosition;
                        SwitchInputStateTo(State.TWO_FINGERS);
                    }
                    else if (Vector2.Distance(Input.mousePosition, firstFingerInitialPosition) > CancelDistance)
                    {
                        lastMousePosition = firstFingerInitialPosition;
                        SwitchInputStateTo(State.CAMERA_ONE_FINGER);
                    }
                    else
                    {
                        if (enableSingleFingerInput && Time.timeSinceLevelLoad - touchStartedTime > SHOT_LOCK_TIME)
                        {
                            if (guide != null)
                            {
                                guide.CompletePressDown();

                                if (guide.IsShotBlocked())
                                {
                                    return;
                                }
                                
                                turnBackTime = 0f;
                                
                                SwitchInputStateTo(State.FRONTAL_READY_TO_CANCEL);
                                playerInput.ShotInputStarted();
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
                        else if (Input.GetMouseButtonUp(0))
                        {
                            SwitchInputStateTo(State.FREE);
                        }
                    }

                    break;
                case State.FRONTAL_READY_TO_CANCEL:
                    playerInput.Aim(Vector2.zero);

                    if (!Input.GetMouseButton(0))
                    {
                        SwitchInputStateTo(State.BLOCKED);

                        guide?.CancelTouch();

                        playerInput.AimCancel(() =>
                        {
                            SwitchInputStateTo(State.FREE);
                        });
                    }
                    else if (Vector2.Distance(Input.mousePosition, firstFingerInitialPosition) > CancelDistance)
                    {
                        lastMousePosition = firstFingerInitialPosition;
                        SwitchInputStateTo(State.ONE_FINGER);
                    }
                    else if (turnBackTime != 0f)
                    {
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

                    if (!Input.GetMouseButton(0))
                    {
                        guide?.CancelTouch();
                        SwitchInputStateTo(State.FREE);
                    }
                    else if (Vector2.Distance(Input.mousePosition, firstFingerInitialPosition) > CancelDistance)
                    {
                        lastMousePosition = firstFingerInitialPosition;
                        playerInput.ShotInputStarted();
                        playerInput.PrepareForShot();
                        SwitchInputStateTo(State.ONE_FINGER);
                    }

                    break;
                case State.ONE_FINGER:
                    if (Vector2.Distance(Input.mousePosition, firstFingerInitialPosition) <= CancelDistance)
                    {
                        if (!Input.GetMouseButton(0))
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
                    else if (!Input.GetMouseButton(0))
                    {
                        SwitchInputStateTo(playerInput.Shoot(CalculateDeltaVector(Input.mousePosition, firstFingerInitialPosition)) ? State.BLOCKED : State.FREE);
                    }
                    else
                    {
                        playerInput.Aim(CalculateDeltaVector(Input.mousePosition, firstFingerInitialPosition));
                    }
                    break;
                case State.TWO_FINGERS:
                    if (!Input.GetMouseButton(0))
                    {
                        SwitchInputStateTo(State.FREE);
                    } 
                    else
                    {
                        var touchZero = new Touch();
                        var touchOne = new Touch();

                        touchZero.position = Input.mousePosition;
                        var deltaPosition = (Vector2)Input.mousePosition - lastMousePosition;
                        touchZero.deltaPosition = deltaPosition;

                        if (Input.GetKey(KeyCode.LeftAlt))
                        {
                            touchOne.deltaPosition = -deltaPosition;
                        }
                        else
                        {
                            firstFingerInitialPosition += deltaPosition;
                            touchOne.deltaPosition = deltaPosition;
                        }

                        touchOne.position = 2 * firstFingerInitialPosition - (Vector2)Input.mousePosition;


                        cameraInput.MoveAndZoom(GetDeltaPosition(touchZero, touchOne), GetDeltaMagnitude(touchZero, touchOne));
                        lastMousePosition = Input.mousePosition;
                    }

                    break;
                case State.CAMERA_ONE_FINGER:
                    if (!Input.GetMouseButton(0))
                    {
                        SwitchInputStateTo(State.FREE);
                    }
                    else
                    {
                        var delta = (Vector2)Input.mousePosition - lastMousePosition;
                        cameraInput.Move(delta);

                        lastMousePosition = Input.mousePosition;
                    }

                    break;
            }
        }
        
        private static Vector2 GetDeltaPosition(Touch touchZero, Touch touchOne) {
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            Vector2 currentPosition = (touchOne.position + touchZero.position)/2f;
            Vector2 lastPosition = (touchZeroPrevPos + touchOnePrevPos)/2f;
            
            return currentPosition - lastPosition;
        }
        
        private static float GetDeltaMagnitude(Touch touchZero, Touch touchOne) {
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            float lastMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
     
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            return (touchZero.position - touchOne.position).magnitude - lastMagnitude;
        }
    }
}
