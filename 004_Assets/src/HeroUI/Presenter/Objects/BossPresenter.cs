/*
 * Describes one boss for the UI from its name, fixed metadata and parsed state. Counts and
 * timestamps are read through from those objects on every access. The timing members compare whole
 * Unix seconds against the state's next-spawn and last-victory times.
 */
using UnityEngine;

namespace HeroUI.Presenter.Objects
{
    public class BossPresenter : IBossPresenter
    {
        private BossMetaData _bossMetadata;
        private ParsedBossState _bossState;

        public BossPresenter(string name, BossMetaData bossMetadata, ParsedBossState bossState)
        {
            Name = name;
            _bossMetadata = bossMetadata;
            _bossState = bossState;
        }

        public string Name { get; private set; }

        public int BeatenAmount { get { return _bossState.wins; } }

        public int BattlesAmount { get { return _bossMetadata.battleAmount; } }

        public int NextBattle { get { return _bossState.nextSpawn; } }
        public int LastVictory { get { return _bossState.lastVictoryAt; } }

        public string SpriteName
        {
            get
            {
                return NamingConventions.Assets.BossSpriteName(Name);
            }
        }

        /// <summary>
        /// Floors the fractional time before subtracting and clamps at zero. For example,
        /// NextBattle 1000 and unixTime 995.7 give 1000 - 995 = 5; any time from 1000 on gives 0.
        /// </summary>
        public int RemainingSeconds(double unixTime)
        {
            var time = (int)System.Math.Floor(unixTime);
            return System.Math.Max(0, NextBattle - time);
        }

        /// <summary>
        /// Gives the fraction of the span from LastVictory to NextBattle that has passed, clamped
        /// to 0..1. For example, 100 to 200 at time 150 gives 0.5.
        /// </summary>
        public float RecoveryProgress(int unixTime)
        {
            return Mathf.Clamp01((float)(unixTime - LastVictory) / (float)(NextBattle - LastVictory));
        }

        public bool IsActive
        {
            get
            {
                // True once the current time reaches NextBattle, because RemainingSeconds never
                // goes below zero.
                return RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds) <= 0;
            }
        }
    }
}
