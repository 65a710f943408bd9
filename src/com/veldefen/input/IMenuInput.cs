using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// Menu side of the input: the open screen takes the UI actions.
    /// </summary>
    public interface IMenuInput
    {
        void Confirm();

        void Select(Vector2 direction);

        void SelectCancel();

        void SecondarySelect(int direction);

        void Cancel();

        bool IsInMenu { get; }

        bool IsPauseAvailable { get; }

        void ShowMenu();
    }
}
