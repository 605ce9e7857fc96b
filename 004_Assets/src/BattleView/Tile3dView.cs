/*
 * One hex tile in the scene at grid cell X, Y. Awake precomputes the six corner offsets from the
 * tile centre. Overlay prefabs are cloned under the tile, hidden and keyed by type, so they can be
 * switched on one at a time or all switched off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleView {
    public class Tile3dView : MonoBehaviour {
        public const float EDGE_LENGTH = 0.5f;
        /// <summary>
        /// This equals EDGE_LENGTH × √3 / 2 (0.5 × 0.8660 ≈ 0.4330), the distance from the centre
        /// to a flat side.
        /// </summary>
        public const float HEX_HEIGHT = 0.433012701892f;

        public int X;
        public int Y;

        private Vector3[] _relativeCornerPositions;
        private Dictionary<TileViewOverlay, GameObject> _overlays = new Dictionary<TileViewOverlay, GameObject>();

        void Awake() {
            CalculateRelativeCornerPositions(EDGE_LENGTH, HEX_HEIGHT);
        }

        public Vector3 Position() {
            return gameObject.transform.position;
        }

        public Vector3 RelativeEdgeCorner(TileCornerDirection direction) {
            // This works only after Awake. The enum value is used as the index, so it must fall in
            // 0–5.
            return _relativeCornerPositions[(int) direction];
        }

        public void AddOverlay(TileViewOverlay type, GameObject overlay) {
            GameObject go = Instantiate(overlay) as GameObject;

            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            // The tile's local scale becomes the overlay's local scale, applied on top of the
            // parent's.
            go.transform.localScale = transform.localScale;
            go.SetActive(false);
            // Adding a second overlay of the same type throws.
            _overlays.Add(type, go);
        }

        public void ActivateOverlay(TileViewOverlay type, bool activate = true) {
            // This throws if no overlay of that type was added.
            _overlays[type].SetActive(activate);
        }

        public void DeactivateOverlays() {
            foreach (var overlay in _overlays.Values) {
                overlay.SetActive(false);
            }
        }

        private void CalculateRelativeCornerPositions(float edgeLength, float hexHeight) {
            _relativeCornerPositions = new Vector3[6];
            // Two corners lie on the x axis at ±edgeLength. The other four lie at ±edgeLength/2 in
            // x and ±hexHeight in z.
            _relativeCornerPositions[(int)TileCornerDirection.NW] = new Vector3(edgeLength / 2f, 0f, hexHeight);
            _relativeCornerPositions[(int)TileCornerDirection.NE] = new Vector3(edgeLength, 0f, 0f);
            _relativeCornerPositions[(int)TileCornerDirection.SE] = new Vector3(edgeLength / 2f, 0f, -hexHeight);
            _relativeCornerPositions[(int)TileCornerDirection.SW] = new Vector3(-edgeLength / 2f, 0f, -hexHeight);
            _relativeCornerPositions[(int)TileCornerDirection.W] = new Vector3(-edgeLength, 0f, 0f);
            _relativeCornerPositions[(int)TileCornerDirection.NN] = new Vector3(-edgeLength / 2f, 0f, hexHeight);
        }
    }
}
