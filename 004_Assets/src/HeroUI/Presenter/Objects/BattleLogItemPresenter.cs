/*
 * Wraps one battle event-history entry for display: most properties read the entry's fields
 * directly, while Icon, Description and Background are resolved from the mission type (and, for
 * Icon, the shire) on every read; the active flag is fixed at construction.
 */
using Hero.Models;
using System;

namespace HeroUI.Presenter.Objects
{
	public class BattleLogItemPresenter : IBattleLogItemPresenter
    {
        private EventHistoryController.EventHistoryEntry _entry;
        private bool _active;

        public BattleLogItemPresenter(EventHistoryController.EventHistoryEntry entry, bool active)
        {
            _entry = entry;
            _active = active;
        }
        public int CreatedAt
        {
            get { return _entry._CreatedAt; }
        }

        public string Type
        {
            get { return _entry._HistoryType; }
        }

        public string Icon
        {
            get
            {
                // The entry's shire gives the continent id, and that id picks the region entry in
                // the mission type's battle config whose challenge portrait is returned; nothing
                // is cached, so each read repeats both lookups.
                ParsedShireConfig shireConfig = GameFlowManager._Instance.GameModel.Config.GetShire(_entry._ShireId);
                string continentId = shireConfig.continentId;
                BattleTypeConfig typeConfig = GameFlowManager._GameConfig.GetTypeConfig(_entry._MissionType);
                return typeConfig._RegionConfig[continentId].challengePortraitSprite;
            }
        }

        public string Description
        {
            get { return NamingConventions.Localization.EventLogBattle(_entry._MissionType); }
        }

        public string Background
        {
            get { return NamingConventions.Assets.EventHistoryBackground(_entry._MissionType); }
        }

        public string BattleId
        {
            get { return _entry._ShireId; }
        }

        public bool IsActive
        {
            get { return _active; }
        }

    }
}
