/*
 * Exposes a list of materials, assigned in the editor, for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleView.HUD
{
	public class OverlayInformation : MonoBehaviour
	{
		public List<Material> MaterialsPerTerrainType;
	}
}
