/*
 * Builds two lookups of per-regiment meta-game contexts keyed by regiment id. One is filled from
 * the presenter's unlocked player regiments, the other from a mission's army. LoadUnits replaces
 * both dictionaries on every call and leaves a side empty when its source is null. The lookup
 * methods return the stored context, or a fresh default context when nothing is loaded or the id
 * is unknown, so callers never receive null.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleLogic;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;

namespace BattleView
{
    public class MetaGameUnitCollection : MonoBehaviour, IMetaGameUnitCollection
    {
        private Dictionary<string,IMetaGameUnitContext> playerUnits;
        private Dictionary<string,IMetaGameUnitContext> enemyUnits;
		
        
        public void LoadUnits(ViewPresenter viewPresenter, APlayableMission _mission=null)
        {
            //player Units
            playerUnits = new Dictionary<string, IMetaGameUnitContext>();
            if (viewPresenter != null)
            {
                foreach (var rgmt in viewPresenter.GetUnlockedPlayerRegiments()) {
                    var context = new MetaGameUnitContext();
                    context.XP = rgmt.CurrentXP;
                    context.CurrentLevelMaxXP = rgmt.MaxLevelXP;
                    context.Level = rgmt.Level;
                    context.IsRecovering = rgmt.IsRecovering;
                    context.StarLevel = rgmt.StarLevel;
                    context.HasNextRank = rgmt.HasNextRank;
                    context.FullStackSize = rgmt.RecoveredStackSize;
                    context.OnExpedition  = rgmt.OnExpedition;
                    context.I18nTitle = rgmt.Name;
                    context.RegimentScore = rgmt.RegimentScore;

                    // Indexer assignment, so a duplicate regiment id overwrites the earlier entry
                    // instead of throwing.
                    playerUnits[rgmt.Id] = context;
                }
            }

            //enemy Units
            enemyUnits = new Dictionary<string,IMetaGameUnitContext>();
            if (_mission != null)
            {
                foreach (var rgmt in _mission.GetRegimentsInArmy())
                {
                    var context = new MetaGameUnitContext();
                    // Enemy contexts get zero XP and no next rank. Every enemy shares the
                    // mission's challenge portrait sprite name as its faction icon.
                    context.XP = 0;
                    context.CurrentLevelMaxXP = 0;
                    context.FactionIcon = _mission.ChallengePortraitSpriteName();
                    context.Level = rgmt._Level;
                    context.StarLevel = rgmt._StarLevel;
                    context.IsRecovering = rgmt.IsRecovering();
                    context.SortId = rgmt._SortId;
                    context.HasNextRank = false;
                    context.FullStackSize = rgmt._FullStackSize;
                    context.OnExpedition = rgmt._OnExpedition;
                    context.I18nTitle = rgmt._I18nTitle;
                    context.RegimentScore = rgmt._Score;
                    
                    enemyUnits[rgmt.id] = context;
                }
            }
        }

        public IMetaGameUnitContext GetMetaGameUnitContextForPlayer(string regimentId)
        {
            IMetaGameUnitContext context;
            // Once units are loaded, a null regimentId makes TryGetValue throw
            // ArgumentNullException.
            if(playerUnits != null && playerUnits.TryGetValue(regimentId, out context))
                return context;

            // The default context has every number zero, every flag false and every string null.
            return new MetaGameUnitContext();
        }

        public IMetaGameUnitContext GetMetaGameUnitContextForEnemy(string regimentId)
        {
            IMetaGameUnitContext context;
            if(enemyUnits != null && enemyUnits.TryGetValue(regimentId, out context))
                return context;

            return new MetaGameUnitContext();
        }
    }
}
