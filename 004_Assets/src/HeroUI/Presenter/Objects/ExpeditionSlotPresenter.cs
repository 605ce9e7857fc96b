/*
 * Presents one expedition regiment slot: the lock flag is fixed at construction, while the unlock
 * goal compares the config's required expedition count with the finished count read live from the
 * data presenter.
 */
namespace HeroUI.Presenter.Objects
{
	public class ExpeditionSlotPresenter : IExpeditionSlotPresenter
    {
        private ParsedRegimentSlot slot;
        private bool locked;
        private IExpeditionDataPresenter expeditions;

        public ExpeditionSlotPresenter(ParsedRegimentSlot slot, bool locked, IExpeditionDataPresenter expeditions, int configIndex)
        {
            this.slot = slot;
            this.locked = locked;
            this.expeditions = expeditions;
            ConfigIndex = configIndex;
        }

        public int ConfigIndex { get; private set; }

        public string Id { get { return slot.id; } }

        public ExpeditonSlotState State { get { return locked ? ExpeditonSlotState.Locked : ExpeditonSlotState.Unlocked; } }

        public ICostPresenter Cost { get { return new CostPresenter(slot.cost); } }

        public int GoalExpeditions { get { return slot.expeditionCount; } }

        /// <summary>
        /// Goes negative once more expeditions are finished than required; for example, goal 5 with
        /// 7 finished gives -2, while CanUnlock is true.
        /// </summary>
        public int NeededExpeditions { get { return slot.expeditionCount - expeditions.FinishedExpeditions; } }

        public bool CanUnlock { get { return GoalExpeditions <= expeditions.FinishedExpeditions; } }
    }
}
