/*
 * Exposes the Slot given at construction through a read-only property and does nothing else.
 */
namespace HeroUI.Presenter.Objects
{
    public class SlotPresenter : ISlotPresenter
    {
        private Slot _slot;

        public SlotPresenter(Slot slot)
        {
            _slot = slot;
        }

        public Slot Slot
        {
            get { return _slot; }
        }
    }
}
