/*
 * Describes one board tile: type, height, rotation, raw map id and a numeric bonus. The
 * parameterless constructor leaves every property at its default, while the other constructor
 * defaults TileId to 0 and Bonus to 0.0.
 */
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using System;
namespace BattleExtension.Configuration
{
	
	public class TileConfiguration : ITileDefinition
	{
		public TileConfiguration (TileTypes type, int height, TileRotation rotation, int tileId = 0, double bonus = 0.0f)
		{
			this.Type = type;
			this.Height = height;
			this.Rotation = rotation;
			this.TileId = tileId;
			this.Bonus = bonus;
		}

		public TileConfiguration ()
		{
		}

		public int TileId {
			get;
			set;
		}
		
		public TileTypes Type {
			get;
			set;
		}
		
		public int Height {
			get;
			set;
		}
		
		public TileRotation Rotation {
			get;
			set;
		}
		
		public double Bonus {
			get;
			set;
		}
	}
}
