/*
 * Names six facing directions; Count, placed last, equals six.
 */
using Lump;

namespace BattleExtension.Enumerations
{
public enum TileRotation
{
	TopRight
,	BottomRight
,	Bottom
,	BottomLeft
,	TopLeft
,	Top
,	Count
}
}
