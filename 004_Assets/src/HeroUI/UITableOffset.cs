using UnityEngine;
using System.Collections.Generic;

namespace HeroUI
{
	/// <summary>
	/// Another version of a Table for the HeroWars miltingrid. It takes the regiments and puts them in a tilted line
	/// depending on the childCount (more childs == more straight line)
	/// </summary>
	public class UITableOffset : UITable 
	{
		/// <summary>
		/// Height of the cosine curve added to each child's y position.
		/// </summary>
		public int childOffset;
		/// <summary>
		/// Used with the cell width to scale the curve position. It is set on the component and is
		/// not taken from the children list.
		/// </summary>
		public int childCount;

		/// <summary>
		/// Reposition the content of the UITableOffset plus an offset
		/// </summary>
		protected override void RepositionVariableSize (List<Transform> children)
		{
			float xOffset = 0f;
			float yOffset = 0f;

			// With columns at zero or less, everything goes on one row with one column per child.
			// Otherwise rows = count / columns + 1; for example, 7 children in 3 columns give 3
			// rows.
			int maxRows = (columns <= 0) ? 1 : (children.Count / columns) + 1;
			int maxCols = (columns > 0) ? columns : children.Count;

			Bounds[,] bounds = new Bounds[maxRows, maxCols];
			Bounds[] boundsPerCol = new Bounds[maxCols];
			Bounds[] boundsPerRow = new Bounds[maxRows];

			int countX = 0, countY = 0;

			// Calculate the bounds for each cell, with a max for each row / column
			for (int i = 0, imax = children.Count; i < imax; ++i)
			{
				Transform child = children[i];
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, !hideInactive);
				Vector3 scale = child.localScale;

				b.min = Vector3.Scale(b.min, scale);
				b.max = Vector3.Scale(b.max, scale);
				bounds[countY, countX] = b;
				// The per-column and per-row bounds grow to the largest cell, so cells in the same
				// column or row line up.
				boundsPerCol[countX].Encapsulate(b);
				boundsPerRow[countY].Encapsulate(b);

				// Increment the column
				if (++countX >= columns && columns > 0) 
				{
					countX = 0;
					++countY;
				}
			}

			countX = 0;
			countY = 0;

			Vector2 pivotOffset = NGUIMath.GetPivotOffset(cellAlignment);

			// Determine where each widget gets placed
			for (int i = 0, imax = children.Count; i < imax; ++i)
			{
				Transform t = children[i];
				Bounds b = bounds[countY, countX];
				Bounds bc = boundsPerCol[countX];
				Bounds br = boundsPerRow[countY];

				// X progresses to the right in each column, with left/right padding applied
				Vector3 v = t.localPosition;
				v.x = xOffset + b.extents.x - b.center.x;
				v.x -= Mathf.Lerp(0f, b.max.x - b.min.x - bc.max.x + bc.min.x, pivotOffset.x) - padding.x;

				// Y decreases in each row, going down, with top/bottom padding applied
				if (direction == Direction.Down)
				{
					v.y = -yOffset - b.extents.y - b.center.y;
					v.y += Mathf.Lerp(b.max.y - b.min.y - br.max.y + br.min.y, 0f, pivotOffset.y) - padding.y;
				}
				else
				{
					v.y = yOffset + b.extents.y - b.center.y;
					v.y -= Mathf.Lerp(0f, b.max.y - b.min.y - br.max.y + br.min.y, pivotOffset.y) - padding.y;
				}

				// calculate the offset for the curvature
				float t2 = (-v.x + (b.extents.x*children.Count - 1.0f)) / (b.size.x * (childCount - 1));

				if (children.Count > 1) {
					// Cosine offset: at t2 = 0 a child is raised by childOffset, at 0.5 it is not
					// moved, and at 1 it is lowered by childOffset. With childOffset 20 that gives
					// +20, 0 and -20. A single child always gets the full +childOffset.
					v.y += childOffset*Mathf.Cos(Mathf.PI * t2);
				} else {
					v.y += childOffset;
				}

				xOffset += bc.size.x + padding.x * 2f; // advance the xOffset for the next child
				t.localPosition = v;

				// Advance to the next column
				if (++countX >= columns && columns > 0)
				{
					countX = 0;
					++countY;
					xOffset = 0f;
					yOffset += br.size.y + padding.y * 2f;
				}
			} // for

			// Apply the origin offset if it's specified
			if (pivot != UIWidget.Pivot.TopLeft)
			{
				pivotOffset = NGUIMath.GetPivotOffset(pivot);
				Bounds bounds2 = NGUIMath.CalculateRelativeWidgetBounds(transform);
				float x2 = Mathf.Lerp(0f, bounds2.size.x, pivotOffset.x);
				float y2 = Mathf.Lerp(-bounds2.size.y, 0f, pivotOffset.y);

				Transform t = base.transform;

				for (int i = 0; i < t.childCount; ++i)
				{
					Transform p = t.GetChild(i);
					SpringPosition sp = p.GetComponent<SpringPosition>();

					if (sp != null)
					{
						sp.target.x -= x2;
						sp.target.y -= y2;
					}
					else
					{
						Vector3 v = p.localPosition;
						v.x -= x2;
						v.y -= y2;
						p.localPosition = v;
					}
				}
			}
		}
	}
}
