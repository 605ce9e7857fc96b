/*
 * Base for a regiment whose final stats and view are its base values passed through each entry of
 * Items, where each item's Apply receives the previous result. Both results are computed on first
 * read and then cached. Items, baseStats and baseView must therefore be set before
 * BattleDefinition or ViewDefinition is first read, and later changes to them are not picked up.
 */
using BattleExtension.Configuration;

namespace BattleExtension.Configuration
{
  using System.Collections.Generic;
  using HeroLinq;

    public class UserRegiment : IUnitDefinition, IRegimentDefinition
    {
        /// <summary>
        /// Derived classes assign these, because the parameterless constructor leaves them null.
        /// </summary>
        protected UnitStats baseStats;
        protected UnitViewDefinition baseView;

        protected IUnitStats cachedFinalStats;
        private IUnitViewDefinition cachedFinalView;

        public UserRegiment()
        {
        }

        public IEnumerable<IItemDefinition> Items { get; set; }

        public IUnitStats BattleDefinition
        {
            get { return finalStats(); }
        }

        public IUnitViewDefinition ViewDefinition
        {
            get { return finalView(); }
        }

        public int X { get; set; }

        public int Y { get; set; }

        protected IUnitStats ApplyItems(IUnitStats stats)
        {
          return Items.Aggregate(stats, (accum, item) => item.Apply(accum));
        }

        protected IUnitViewDefinition ApplyItemsView(IUnitViewDefinition view)
        {
          return Items.Aggregate(view, (accum, item) => item.Apply(accum));
        }

        /// <summary>
        /// Virtual so that subclasses can add steps after the items are applied.
        /// </summary>
        public virtual IUnitStats finalStats()
        {
            if (cachedFinalStats == null)
            {
                cachedFinalStats = ApplyItems(baseStats);
            }
            return cachedFinalStats;
        }

        public IUnitViewDefinition finalView()
        {
            if (cachedFinalView == null)
            {
                cachedFinalView = ApplyItemsView(baseView);
            }
            return cachedFinalView;
        }
    }
}
