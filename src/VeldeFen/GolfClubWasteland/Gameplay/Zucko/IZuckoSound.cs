namespace VeldeFen.GolfClubWasteland.Gameplay.Zucko {
    /// <summary>
    /// The golfer's sounds: swings by power, walking, the aim geiger, the ball's flight and landing,
    /// reactions and idle fidgets.
    /// </summary>
    public interface IZuckoSound {
        void PlayStartFlight();
        void PlayFlightLanding(bool isLandingInSand);
        void StopWithoutLand();
        void PlayStartWalking();
        void PlayStopWalking();
        void PlaySwingToBallStrong();
        void PlaySwingToBallPut();
        void PlaySwingToBallLowAngle();
        void PlaySwingToBallMedium();
        void PlayPrepareForShot();
        void StopGeiger();
        void PlayGeiger(float power);
        void PlayHappyAnim();
        void PlayAngryAnim();
        void PlayBalance();
        void Yell();
        void PlayScratching();
        void PlayLookAround();
        void PlayStretching();
        void PlayDancing();
        void PlaySteps();
        void PlayEh();
    }
}
