using System;
using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// The golfer as the inputs drive it. An aim vector has a length of 0..1 (the shot's power).
    /// </summary>
    public interface IPlayerInput
    {
        void ShotInputStarted();

        void PrepareForShot();

        void Aim(Vector2 aim);

        void AimCancel(Action onCanceled);

        /// <summary>
        /// True when the shot is taken; false leaves the golfer ready for a new try.
        /// </summary>
        bool Shoot(Vector2 aim);
    }
}
