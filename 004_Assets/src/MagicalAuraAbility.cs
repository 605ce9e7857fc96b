/*
 * A passive aura that places a MagicalAuraEffect on the owner's neighbouring tiles and keeps it
 * with the unit. The effects are removed before a move or removal from the board, and re-added
 * after a move or addition.
 */
using System.Linq;
using System;
using System.Collections.Generic;

using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Effects;
using BattleLogic.Tiles;
using BattleLogic.Units;

public class MagicalAuraAbility : IAbility, IPassiveAbility
{
	BaseUnit owner;
	IList<MagicalAuraEffect> effects;
	BattleLogic.Board board;

	public double ReductionFactor;
	
	public MagicalAuraAbility(BaseUnit unit, BattleLogic.Board board, double multiplier)
	{
		// Six effects, one per neighbour slot: effects[i] pairs with the i-th neighbour, which
		// relies on a tile having at most six neighbours.
		this.effects = Enumerable.Range(1, 6).Select((_) => new MagicalAuraEffect(unit, multiplier)).ToArray();
		this.ReductionFactor = multiplier;
		this.board = board;
		this.owner = unit;
		
		AddEffects();
		InitEvents();
	}
	
	private void InitEvents()
	{
		owner.OnAfterMoveEventHandler.AddAction(_ => { AddEffects(); });
		owner.OnBeforeMoveEventHandler.AddAction(_ => { RemoveEffects(); });
		owner.OnAddToBoardEventHandler.AddAction(_ => { AddEffects(); });
		owner.OnRemoveFromBoardEventHandler.AddAction(_ => { RemoveEffects(); });
	}
	
	private void RemoveEffects()
	{
		var neighbors = owner.CurrentTile.Neighbors().ToArray();
		for (var i = 0; i < neighbors.Length; i++)
		{
			neighbors[i].RemoveTerrainEffect(board, effects[i]);
		}
	}
	
	private void AddEffects()
	{
		if (owner.ExistsOnBoard)
		{
			var neighbors = owner.CurrentTile.Neighbors().ToArray();
			for (var i = 0; i < neighbors.Length; i++)
			{
				// Only neighbours connected in both directions receive an effect, while removal
				// runs over every neighbour.
				if (neighbors[i].AreSymetricallyConnected(owner.CurrentTile))
				{
					neighbors[i].AddTerrainEffect(board, effects[i]);
				}
			}
		}
	}
}
