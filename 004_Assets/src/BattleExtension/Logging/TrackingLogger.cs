/*
 * Builds battle statistics for tracking by listening to game-state events and player-interaction
 * callbacks. Each game-state event is dispatched back through the Visit overloads, and most of
 * them ignore the event. Attack-related events feed VerifyAttack and a few counters in the shared
 * _trackingInfo object. BattleStarted and BattleFinished bracket the round: they start and stop
 * FPS recording and take the timestamps that give the round time. When the logger is made for a
 * first battle, it also fires one-shot tutorial funnel events for the player's first attack and
 * first two kills.
 */
using System;

using BattleLogic;
using BattleLogic.Abilities;
using BattleView;

using UnityEngine;

using Humans = BattleExtension;

using BattleActions = BattleLogic.Actions;
using BattleUnit = BattleLogic.Units.BaseUnit;
using BattleTile = BattleLogic.Tiles.ITile;
using Tools;

namespace BattleExtension.Logging
{
  public class TrackingLogger : IGameStateEventListener, IGameStateVisitor, IGameInteractionEventListener
  {
    /// <summary>
    /// Counters accumulate here for the whole lifetime of this logger instance, and nothing in this
    /// class resets them.
    /// </summary>
    public BattleResultsTrackingInfo _trackingInfo = new BattleResultsTrackingInfo();

    private bool _battleStarted = false;
    private FPSWatcher _fpsWatcher;
    private int _timeStarted;
    private bool funnelTrackAttack;
    private bool funnelTrackKill;

    /// <summary>
    /// Both funnel flags start equal to isFirstBattle, so funnel events can fire only for a first
    /// battle.
    /// </summary>
    public TrackingLogger(FPSWatcher fpsWatcher, bool isFirstBattle)
    {
        _fpsWatcher = fpsWatcher;
        funnelTrackAttack = isFirstBattle;
        funnelTrackKill = isFirstBattle;
    }

    public void OnGameStateEvent(IGameStateEvent gameEvent)
    {
      // Double dispatch: the event calls back into the Visit overload matching its concrete type.
      gameEvent.Accept(this);
    }

    private void StartLogging()
    {
        // Called from BattleStarted; StopLogging subtracts this value, so the two must run in that
        // order.
        _timeStarted = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow); 
        _fpsWatcher.StartRecording();
    }

    private void StopLogging()
    {
      FPSRecord fpsRecord = _fpsWatcher.StopRecording();
      _trackingInfo.avgFps = fpsRecord.avgFps;
      _trackingInfo.lowFps = fpsRecord.lowFps;
      _trackingInfo.minFps = fpsRecord.minFps;

      int timeEnded = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);

      // The difference is taken in whatever unit ConvertToUnixTimestamp returns; for example, a
      // start of 1000 and an end of 1090 give a roundTime of 90.
      _trackingInfo.roundTime = timeEnded - _timeStarted;
    }

    /// <summary>
    /// Shared by the plain, push-back and lance-dance attacks. A human attacker adds to
    /// humanAttacks and enemyLosses. Any other attacker can only add to humanLosses, and only when
    /// its defender is human and died.
    /// </summary>
    private void VerifyAttack(BaseHeroPlayer attacker, BaseHeroPlayer defender, bool defenderDied)
    {
      if (attacker is Humans.Human)
      {
        _trackingInfo.humanAttacks++;
        
        if(funnelTrackAttack)
        {
            Hero.Tracking.OnrampFunnel.Tutorial_Battle_1_Attack.Track();
            // Cleared after the first human attack, so this funnel step is sent once per logger.
            funnelTrackAttack = false;
        }

        if (defenderDied)
        {
            if(funnelTrackKill)
            {
                // The switch reads enemyLosses before it is incremented. The first kill (count 0)
                // sends Kill_Unit and the second (count 1) sends Kill_Unit2. funnelTrackKill is
                // never cleared, so later kills simply match no case.
                switch(_trackingInfo.enemyLosses)
                {
                    case 0:
                    Hero.Tracking.OnrampFunnel.Tutorial_Battle_1_Kill_Unit.Track();
                    break;

                    case 1:
                    Hero.Tracking.OnrampFunnel.Tutorial_Battle_1_Kill_Unit2.Track();
                    break;
                }
            }
            _trackingInfo.enemyLosses++;
        }
      }
      else
      {
        if (defenderDied &&
            defender is Humans.Human)
        {
          _trackingInfo.humanLosses++;
        }
      }
    }

    #region IGameStateVisitor implementation

    public void Visit(BattleLogic.UnitAttackedEvent gameEvent)
    {
      VerifyAttack(gameEvent.Attacker.Owner, gameEvent.Defender.Owner, gameEvent.DefenderDied);

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        //Check for decimate attacks
        foreach (var damagePart in gameEvent.DamageParts)
        {
          if (damagePart.Type == BattleLogic.DamagePartType.Decimate &&
              damagePart.Amount > 0)
          {
            _trackingInfo.decimateAttacks++;
            break;
          }
        }
      }
    }

    public void Visit(BattleLogic.UnitMovedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.TurnChangedEvent gameEvent)
    {
      // Counts every turn change, whichever side takes the turn.
      _trackingInfo.turnsPlayed++;
    }

    public void Visit(BattleLogic.GameEndedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.SequenceEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.PushedBackEvent gameEvent)
    {
      // The kill flag comes from the nested Attack. This event is therefore counted both as an
      // attack through VerifyAttack and as an ability attack.
      VerifyAttack(gameEvent.Attacker.Owner, gameEvent.Defender.Owner, gameEvent.Attack.DefenderDied);

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.abilityAttacks++;
      }
    }

    public void Visit(BattleLogic.LanceDancedEvent gameEvent)
    {
      VerifyAttack(gameEvent.Attacker.Owner, gameEvent.Defender.Owner, gameEvent.Attack.DefenderDied);

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.abilityAttacks++;
      }
    }

    /// <summary>
    /// Counts an attack and an ability attack but goes through no loss or funnel tracking, so a
    /// kill here does not change enemyLosses or humanLosses.
    /// </summary>
    public void Visit(BattleLogic.NovaEvent gameEvent)
    {
      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.humanAttacks++;
      }

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.abilityAttacks++;
      }
    }

    public void Visit(BattleLogic.HealEffectEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.FireEffectActivatedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.FireEffectDeactivatedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.DamageReceivedEvent gameEvent)
    {
    }

    /// <summary>
    /// Counted like a nova: one human attack and one ability attack, with no loss tracking.
    /// </summary>
    public void Visit(BattleLogic.RainOfFireEvent gameEvent)
    {
      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.humanAttacks++;
      }

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.abilityAttacks += 1;
      }
    }

    public void Visit(BattleLogic.UnitAddedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.UnitRemovedEvent gameEvent)
    {
    }

    public void Visit(BattleLogic.CollectItemEvent gameEvent)
    {
    }

    /// <summary>
    /// Counted like a nova: a human-owned attacker adds to both counters, with no loss tracking.
    /// </summary>
    public void Visit(BattleLogic.RetributionEvent gameEvent)
    {
      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.humanAttacks++;
      }

      if (gameEvent.Attacker.Owner is Humans.Human)
      {
        _trackingInfo.abilityAttacks += 1;
      }
    }

    public void Visit(BattleLogic.ExplodeEvent gameEvent)
    {

    }

    public void Visit(BattleLogic.MortarEvent gameEvent)
    {

    }

    public void Visit(BattleLogic.DualShotEvent gameEvent)
    {

    }

    public void Visit(BattleLogic.AttackedEmptyTileEvent gameEvent)
    {

    }

    #endregion

    #region IGameInteractionEventListener implementation

    public void PlayerUnitPlaced()
    {
    }

    public void EnemyUnitSelected()
    {
    }

    public void PlayerUnitSelected()
    {
    }

    public void EnvironmentUnitSelected()
    {
    }

    /// <summary>
    /// Starts the FPS recording and the round timer that BattleFinished later reads.
    /// </summary>
    public void BattleStarted()
    {
      StartLogging();
    }

    public void BattleFinished()
    {
      // Fills the FPS fields and roundTime in _trackingInfo.
      StopLogging();
    }

    public void EmptyTileSelected(int x, int y)
    {
    }

    public void OutsideSelected()
    {
    }

    public void AbilitySelected(IAbility ability)
    {
    }

    public void UnitInfoButtonPressed()
    {
    }

    #endregion //IGameInteractionEventListener

    public void Visit(CripplingShotEvent gameEvent)
    {

    }

    public void Visit(FuriousWhirlwindEvent gameEvent)
    {

    }

    public void Visit(BuffChangedEvent gameEvent)
    {

    }

    public void Visit(BonusPostMultiplierChangedEvent gameEvent)
    {
    }

    public void Visit(CounteredEvent gameEvent)
    {
    }

    public void Visit(ChainLightingEvent gameEvent)
    {
    }

    public void Visit(MonsterSlayerEvent gameEvent)
    {
    }

    public void Visit(LockEvent gameEvent)
    {
    }

    public void Visit(TreeOfHealingEvent gameEvent)
    {
    }

    public void Visit(TreeHealedEvent gameEvent)
    {
    }

    public void Visit(DevourEvent gameEvent)
    {
    }

    public void Visit(DeviousStrikeEvent gameEvent)
    {
    }

    public void Visit(WeaknessEvent gameEvent)
    {
    }

    public void Visit(SlamEvent gameEvent)
    {
    }

    public void Visit(TreeOfCorruptionEvent gameEvent)
    {
    }

    public void Visit(TreeCorruptedEvent gameEvent)
    {
    }

    public void Visit(BloodFrenzyActivatedEvent gameEvent)
    {
    }
  }
}
