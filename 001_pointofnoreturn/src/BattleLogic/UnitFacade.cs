/*
 * Defines a plain stats record and a decorator chain over IStats. StatsDecorator forwards every
 * property to a wrapped instance, and subclasses override chosen properties to change what callers
 * read without touching the wrapped stats. NoCriticalModifier removes critical hits, and
 * SpecificDamageModifier replaces non-flat damage with a fixed flat amount. Decorators expose only
 * getters, so values are changed on the underlying Stats object.
 */
using System;

namespace BattleLogic
{
	[Serializable]
	public class Stats : IStats
	{
		public Stats ()
		{

		}

		/// <summary>
		/// Sets the listed properties to zero. HPFlat, the flat damage values and DecimateBonus are
		/// left at their defaults, which are also zero.
		/// </summary>
		public static Stats Zero()
		{
			return new Stats { HP = 0, 
				DamageMax = 0, 
				DamageMin = 0, 
				Attack = 0, 
				Defense = 0, 
				Resist = 0, 
				CriticalHitBonusDamage = 0, 
				CriticalHitChance = 0 
			};
		}

		public int HP {get; set;}
		public int HPFlat {get; set;}
		public int DamageMin {get; set;}

		public int DamageMax {get; set;}
		public int DamageMinFlat {get; set;}

		public int DamageMaxFlat {get; set;}
		public int Defense {get; set;}
		public int Resist {get; set;}
		public double DecimateBonus {get; set;}
		public int CriticalHitBonusDamage {get; set;}
		public double CriticalHitChance {get; set;}

		public double Attack { get; set; }
	}

	[Serializable]
    public class StatsDecorator : IStats
    {
    	/// <summary>
    	/// The wrapped stats may itself be a decorator, so modifiers stack; each getter reads
    	/// through the whole chain at the time it is called.
    	/// </summary>
    	private IStats internalStats = null;

    	public StatsDecorator(IStats internalStats)
    	{
    		this.internalStats = internalStats;
    	}

    	/// <summary>
    	/// Virtual so that a subclass can override just this value while every other property keeps
    	/// forwarding.
    	/// </summary>
    	public virtual int HP
        {
            get
            {
                return internalStats.HP;
            }

        }

        public virtual int HPFlat
        {
            get
            {
                return internalStats.HPFlat;
            }

        }

        public virtual int DamageMin
        {
            get
            {
                return internalStats.DamageMin;
            }

        }

        public virtual int DamageMax
        {
            get
            {
                return internalStats.DamageMax;
            }

        }

        public virtual int DamageMinFlat
        {
            get
            {
                return internalStats.DamageMinFlat;
            }

        }

        public virtual int DamageMaxFlat
        {
            get
            {
                return internalStats.DamageMaxFlat;
            }

        }

        public virtual int Defense
        {
            get
            {
                return internalStats.Defense;
            }

        }

        public virtual int Resist
        {
            get
            {
                return internalStats.Resist;
            }

        }

        public virtual double DecimateBonus
        {
            get
            {
                return internalStats.DecimateBonus;
            }

        }

        public virtual int CriticalHitBonusDamage
        {
            get
            {
                return internalStats.CriticalHitBonusDamage;
            }

        }

        public virtual double CriticalHitChance
        {
            get
            {
                return internalStats.CriticalHitChance;
            }

        }

        public virtual double Attack
        {
            get
            {
                return internalStats.Attack;
            }

        }
	}

	[Serializable]
	public class NoCriticalModifier : StatsDecorator
	{
		public NoCriticalModifier(IStats internalStats) : base(internalStats)
		{
		}

		/// <summary>
		/// Both critical values read as zero whatever the wrapped stats hold.
		/// </summary>
		public override int CriticalHitBonusDamage
        {
            get
            {
                return 0;
            }

        }

        public override double CriticalHitChance
        {
            get
            {
                return 0;
            }

        }
	}

	[Serializable]
	public class SpecificDamageModifier : StatsDecorator
	{
		/// <summary>
		/// The flat damage reported as both the minimum and the maximum.
		/// </summary>
		private int damage;

		public SpecificDamageModifier(IStats internalStats, int damage) : base(internalStats)
		{
			this.damage = damage;
		}

		/// <summary>
		/// Non-flat damage reads as zero, leaving only the fixed amount; for example, damage 5
		/// gives flat minimum and maximum of 5 and non-flat minimum and maximum of 0.
		/// </summary>
		public override int DamageMin
		{
			get
			{
				return 0;
			}
		}
		
		public override int DamageMax
		{
			get
			{
				return 0;
			}
		}
		
		public override int DamageMinFlat
		{
			get
			{
				return damage;
			}
		}
		
		public override int DamageMaxFlat
		{
			get
			{
				return damage;
			}
		}
	}
}
