/*
 * Wraps a logic tile and its 3D view object for the battle scene. TileView exposes the tile's
 * coordinates and id, forwards overlay calls to the Tile3dView and computes world positions of
 * edge corners. It also keeps named particle effects attached to the view's transform. The helper
 * class maps an edge direction to the corner at either end of it by enum number.
 */
namespace BattleView
{
    using System;
    using System.Collections.Generic;
    using BattleLogic.Tiles;
    using UnityEngine;
    using BattleExtension.Configuration;

    public static class TileCornerDirectionHelper
    {
        /// <summary>
        /// The clockwise corner of an edge has the same number as the edge.
        /// </summary>
        public static TileCornerDirection CornerClockwise(this ITileHelpers.EdgeDirection edge)
        {
            return (TileCornerDirection) ((int) edge);
        }

        /// <summary>
        /// Relies on the edge and corner enums sharing their numbering; the counter-clockwise
        /// corner is the previous one, wrapping around. Example: with N corner names, edge 0 gives
        /// corner N-1 and edge 3 gives corner 2.
        /// </summary>
        public static TileCornerDirection CornerCounterClockwise(this ITileHelpers.EdgeDirection edge)
        {
            int len = Enum.GetNames(typeof(TileCornerDirection)).Length;
            return (TileCornerDirection) ((len + (((int)edge) - 1)) % len);
        }
    }

    public class TileView
    {
        private ITile _tile;
        private Tile3dView _view;

        private ITileDefinition _tileDef;

        /// <summary>
        /// Particles are keyed by name, with at most one per name.
        /// </summary>
        private Dictionary<string, AParticle> _particles;

        public int X { get { return _tile.X; } }
        public int Y { get { return _tile.Y; } }

        public int TileId {get {return _tileDef.TileId;}}

        public TileView(string id, ITile tile, Tile3dView view, ITileDefinition tileDef)
        {
            _tile = tile;
            _view = view;
            _tileDef = tileDef;

            _particles = new Dictionary<string, AParticle>();
        }

        public UnityEngine.Transform GetTransform()
        {
            return _view != null ? _view.transform : null;
        }

        public UnityEngine.Vector3 Position()
        {
            return _view.Position();
        }

        /// <summary>
        /// The view gives corner offsets relative to the tile centre, so adding Position yields a
        /// world point.
        /// </summary>
        public UnityEngine.Vector3 AbsoluteCornerPositionOfEdgeClockwise(ITileHelpers.EdgeDirection edge)
        {
            return this.Position() + _view.RelativeEdgeCorner(edge.CornerClockwise());
        }

        public UnityEngine.Vector3 AbsoluteCornerPositionOfEdgeCounterClockwise(ITileHelpers.EdgeDirection edge)
        {
            return this.Position() + _view.RelativeEdgeCorner(edge.CornerCounterClockwise());
        }

        public void AddOverlay (TileViewOverlay type, GameObject overlay)
        {
            _view.AddOverlay(type, overlay);
        }

        public void ActivateOverlay (TileViewOverlay overlay, bool activate)
        {
            _view.ActivateOverlay(overlay, activate);
        }

        public void DeactivateOverlays()
        {
            _view.DeactivateOverlays();
        }

        #region Particles

        /// <summary>
        /// A second particle under an existing name is ignored and never loaded onto the view.
        /// </summary>
        public void AddParticle (string name, AParticle particle)
        {
            if (!_particles.ContainsKey(name))
            {
                particle.Load(_view.transform, false);
                _particles.Add(name, particle);
            }
        }

        /// <summary>
        /// Destroys the particle before forgetting it; unknown names are ignored.
        /// </summary>
        public void RemoveParticle (string name)
        {
            if (_particles.ContainsKey(name))
            {
                AParticle particle = _particles[name];
                particle.Destroy();
                _particles.Remove(name);   
            }
        }

        #endregion

        /// <summary>
        /// Drops the tile and view references; after this, X, Y, Position and the overlay calls
        /// have nothing left to work on.
        /// </summary>
        public void Destroy()
        {
            _view = null;
            _tile = null;
        }
    }
}
