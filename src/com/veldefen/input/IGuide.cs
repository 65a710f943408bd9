namespace com.veldefen.input
{
    /// <summary>
    /// The tutorial hint that the touch and mouse inputs report presses to.
    /// </summary>
    public interface IGuide
    {
        /// <summary>
        /// A press was held long enough to start aiming.
        /// </summary>
        void CompletePressDown();

        bool IsShotBlocked();

        /// <summary>
        /// A press or aim ended without a shot.
        /// </summary>
        void CancelTouch();
    }
}
