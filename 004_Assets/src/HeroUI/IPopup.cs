/*
 * Minimal contract the UI uses to query a popup's state and close it.
 */
namespace HeroUI
{
    public interface IPopup
    {
        bool IsShown { get; }

        bool CanCloseWithBackButton { get; }

        void Close();
    }
}
