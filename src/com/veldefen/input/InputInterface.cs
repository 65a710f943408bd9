namespace com.veldefen.input
{
    /// <summary>
    /// What InputManager offers the game: gameplay input on and off, shots, and the HUD's input.
    /// </summary>
    public interface InputInterface
    {
        void InputEnabledHUD(bool enabled);

        void EnableShotInput(bool enable);

        void DisableInput();

        void EnableInput();
    }
}
