using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// Gameplay input fed from PlayerInput actions (gamepad and keyboard).
    /// </summary>
    public interface IExtendedInput
    {
        void Zoom(float value);

        void Move(Vector2 value);

        void Aim(Vector2 value);

        void AimStart(Vector2 readValue);

        void AimCancel();

        void Shot();

        void CenterCamera();
    }
}
