using System;
using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// What the inputs ask of the camera. Moves and zooms are in screen pixels.
    /// </summary>
    public interface ICameraInput
    {
        void Zoom(float value);

        void Move(Vector2 delta);

        void MoveAndZoom(Vector2 deltaPosition, float deltaMagnitude);

        /// <summary>
        /// Keeps zooming after a pinch is released, at delta pixels over time seconds.
        /// </summary>
        void SwipeZoom(float delta, float time);

        /// <summary>
        /// Keeps panning after a drag is released, at delta pixels over time seconds.
        /// </summary>
        void SwipeMove(Vector2 delta, float time);

        /// <summary>
        /// Brings the ball into view, then calls onShown.
        /// </summary>
        void ShowBallForShot(Action onShown);

        /// <summary>
        /// Stops any fling; true when one was running.
        /// </summary>
        bool CancelAnyFreeMovement();

        void SetCameraToInitialPositionDebug();

        void ReturnToBestPosition(Action onDone);
    }
}
