/*
 * Runs per-frame UV animation callbacks for materials from one shared component. Each material
 * maps to a record holding parallel lists of holder objects and callbacks, a registration count
 * and one reset action. Update calls every callback of every material each frame, in registration
 * order, and OnDestroy calls each material's reset action. The first instance to reach Awake
 * becomes Instance. A later one logs an error and keeps null collections, so its Update and
 * OnDestroy do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BatchUVAnimationManager : MonoBehaviour
{
    private Dictionary<Material, UVAnimation> _uvAnimations;
    private List<UVAnimation> _animations;
    /// <summary>
    /// HolderObjects[i] registered Animations[i]; the two lists stay the same length and order.
    /// </summary>
    public class UVAnimation
    {
        public int RefCount;
        public List<GameObject> HolderObjects;
        public List<Action> Animations; 
        public Action ResetMaterial;
    }

    public static BatchUVAnimationManager Instance { get; private set; }

    /// <summary>
    /// Registering a known material again adds the holder and callback to its record. Only the
    /// first registration's onResetMaterial is kept; later ones are ignored.
    /// </summary>
    public void RegisterMaterial(Material material, GameObject holder, Action animation, Action onResetMaterial)
    {
        UVAnimation value = null;

        if (_uvAnimations.TryGetValue(material, out value))
        {
            value.RefCount++;
            value.HolderObjects.Add(holder);
            value.Animations.Add(animation); ;
        }
        else
        {
            UVAnimation newValue = new UVAnimation()
                               {
                                   RefCount = 1,
                                   HolderObjects = new List<GameObject> { holder },
                                   Animations = new List<Action> { animation },
                                   ResetMaterial = onResetMaterial
                               };
            _uvAnimations.Add(material, newValue);
            _animations.Add(newValue);
        }
    }

    /// <summary>
    /// Removes the first entry for this holder and drops the material's record once its count
    /// reaches zero. For example, with two holders registered, the first unregister leaves one
    /// callback and the second removes the material. Unknown materials are ignored.
    /// </summary>
    public void UnRegisterMaterial(Material material, GameObject holder)
    {
        UVAnimation value = null;
        if (_uvAnimations.TryGetValue(material, out value))
        {
            value.RefCount--;

            int index = value.HolderObjects.IndexOf(holder);
           
                value.HolderObjects.RemoveAt(index);
                value.Animations.RemoveAt(index);

                if (value.RefCount <= 0)
                {
                    _uvAnimations.Remove(material);
                    _animations.Remove(value);
                }
        }
    }

    protected void Awake()
    {
        if (Instance != null)
        {
            DebugLog.Error("Too many BatchUVAnimationManager!");
        }
        else
        {
            Instance = this;

            _uvAnimations = new Dictionary<Material, BatchUVAnimationManager.UVAnimation>();
            _animations = new List<UVAnimation>();
        }
    }

    protected void Update()
    {
        if (_animations != null)
        {
            for (int i = 0; i < _animations.Count; i++)
            {
                UVAnimation anim = _animations[i];
                for (int a = 0; a < anim.Animations.Count; a++)
                {
                    anim.Animations[a]();
                }
            }
        }
    }

    protected void OnDestroy()
    {
        if (_animations != null)
        {
            for (int i = 0; i < _animations.Count; i++)
            {
                if (_animations[i] != null)
                {
                    _animations[i].ResetMaterial();
                }
            }
            _animations.Clear();
        }

        if (_uvAnimations != null)
        {
            _uvAnimations.Clear();
        }
    }
}
