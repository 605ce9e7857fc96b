using System.Collections.Generic;
using UnityEngine;

namespace BattleView
{
    // Draws the outlines around groups of tiles on the battlefield.
    public interface ILineRenderer
    {
        /// <summary>
        /// An outline is addressed by its OutlineType, so HideOutline needs no positions.
        /// </summary>
        void ShowOutline(OutlineType outlineType, List<Vector3> positions);
        void HideOutline(OutlineType outlineType);
    }
}
