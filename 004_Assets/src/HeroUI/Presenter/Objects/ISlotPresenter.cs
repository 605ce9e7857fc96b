/*
 * Exposes the equipment Slot value, which is read through IItemPresenter.Slots.
 */
namespace HeroUI.Presenter.Objects
{
    public interface ISlotPresenter
    {
        Slot Slot { get; }
    }
}
