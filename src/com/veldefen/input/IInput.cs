namespace com.veldefen.input
{
    /// <summary>
    /// Gameplay input that InputManager drives: ticked each frame while the Gameplay map is active.
    /// </summary>
    public interface IInput
    {
        void InputUpdate(float dt);

        void EnableHUD(bool enable);

        void EnableShotInput(bool enable);

        void EnableInput();

        void DisableInput();
    }
}
