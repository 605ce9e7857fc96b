/*
 * Manages the two plates drawn under a unit, a default one and a selected one. Init clones both
 * under a parent and shows the default plate. Selected swaps which plate is visible. SetState sets
 * a _lumin shader value on the default plate's material only.
 */
using System;
using BattleExtension;
using UnityEngine;

namespace BattleView
{
    public class UnitViewBasePlate
    {
        Renderer _defaultBasePlate;
        Renderer _selectedBasePlate;
        BattleExtension.UnitView _unitView;

        /// <summary>
        /// Init must run before Selected or SetState, since both use the renderers created here.
        /// </summary>
        public void Init(GameObject defaultBasePlate, GameObject selectedBasePlate, Transform parent, BattleExtension.UnitView unitView, Vector3 scale)
        {
            _defaultBasePlate   = InitBaseplate(defaultBasePlate, parent, scale);
            _selectedBasePlate  = InitBaseplate(selectedBasePlate, parent, scale);
            _unitView = unitView;

            Selected(false);
        }


        public void Destroy()
        {
            UnityEngine.Object.Destroy(_defaultBasePlate);
            UnityEngine.Object.Destroy(_selectedBasePlate);
        }

        private Renderer InitBaseplate(GameObject baseplate, Transform parent, Vector3 scale )
        {
            GameObject obj = UnityEngine.Object.Instantiate( baseplate ) as GameObject;
            obj.transform.parent        = parent;
            obj.transform.localPosition = Vector3.zero ;
            // Each plate copies the parent's local scale.
            obj.transform.localScale    = parent.localScale;
            // Only the Renderer is kept, and the plate's GameObject is reached through it
            // afterwards.
            return obj.GetComponent<Renderer>();
        }

        /// <summary>
        /// Exactly one plate is active after every call.
        /// </summary>
        public void Selected( bool select )
        {
            _selectedBasePlate.gameObject.SetActive( select );
            _defaultBasePlate.gameObject.SetActive( !select );
        }

        /// <summary>
        /// Active sets _lumin to 0 and inactive sets it to 1. Accessing Renderer.material gives
        /// this plate its own material instance, so other plates are not affected.
        /// </summary>
        public void SetState(bool isActive)
        {
            if (isActive)
            {
                _defaultBasePlate.material.SetFloat("_lumin", 0f);
            }
            else
            {
                _defaultBasePlate.material.SetFloat("_lumin", 1f);
            }
        }
    }
}
