/*
 * Plays a lightning effect by animating the shared materials of all child renderers and,
 * optionally, stepping through mesh frames. Start registers one callback per distinct material
 * with BatchUVAnimationManager, which calls them every frame. After a random idle pause, each
 * callback flickers the texture scale, scrolls the texture offset and shows the mesh frames one at
 * a time, and then a new pause is drawn. OnDestroy restores each material's tiling and unregisters
 * it. Nothing is set up if no manager exists when Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightningUVAnimation : MonoBehaviour
{
    public int SpriteCount = 8;
    public bool Flickering = true;

    public GameObject[] MeshFrames;

    public float Speed;
    public float IdleTimeMin = 2.0f;
    public float IdleTimeMax = 10.0f;

    private List<Material> _materials;

    private float _offsetStep;
    /// <summary>
    /// These timing fields are shared by every material's callback. With two materials the offset
    /// advances twice per frame, and a pause drawn by one callback applies to both.
    /// </summary>
    private float _currentOffset;
    private float _nextFrameTime;
    private float _frameStep;

    private float _nextPlayTime;

    public void SetLightningAnimation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }
    
    protected void Start()
    {
        SetupLigthningFx();
    }

    protected void OnDestroy()
    {
        if (BatchUVAnimationManager.Instance != null)
        {
            if (_materials != null)
            {
                for (int i = 0; i < _materials.Count; i++)
                {
                    ResetTiling(_materials[i]);
                    BatchUVAnimationManager.Instance.UnRegisterMaterial(_materials[i], gameObject);
                }
                _materials.Clear();
                _materials = null;
            }
        }
    }

    /// <summary>
    /// These are shared materials, so the reset shows on every renderer that uses them, not only on
    /// this object.
    /// </summary>
    private void ResetTiling(Material mat)
    {
        mat.mainTextureScale = new Vector2(1.0f, 1.0f);
        mat.mainTextureOffset = new Vector2(0.0f, 0.0f);
    }

    private void SetupLigthningFx()
    {
        if (BatchUVAnimationManager.Instance != null)
        {
            // Seconds between mesh frames: a Speed of 10 gives 0.1 s.
            _frameStep = 1.0f / Speed;

            _materials = new List<Material>();
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            // With 8 sprites, each step scrolls the texture by 0.125.
            _offsetStep = 1.0f / SpriteCount;

            if (MeshFrames != null && MeshFrames.Length > 0)
            {
                for (int j = 0; j < MeshFrames.Length; j++)
                {
                    MeshFrames[j].SetActive(false);
                }
            }

            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderers that share a material register it only once, and inactive children are
                // included.
                if (!_materials.Contains(renderers[i].sharedMaterial))
                {
                    Material mat = renderers[i].sharedMaterial;
                    _materials.Add(mat);
                    ResetTiling(mat);

                    // index and meshFrame are captured per material, so each callback keeps its
                    // own flicker and frame counters.
                    int index = 0;
                    int meshFrame = 0;
                    _nextFrameTime = Time.time;
                    _nextPlayTime = Time.time + UnityEngine.Random.Range(IdleTimeMin, IdleTimeMax);
                    BatchUVAnimationManager.Instance.RegisterMaterial(mat, gameObject, delegate
                        {
                            if (Time.time > _nextPlayTime)
                            {
                                if (Flickering)
                                {
                                    index++;
                                    // Odd counts squash the vertical texture scale to 0, hiding
                                    // the texture, so the material blinks on alternate frames.
                                    if (index % 2 == 0)
                                    {
                                        mat.mainTextureScale = new Vector2(1.0f, 1.0f);
                                    }
                                    else
                                    {
                                        mat.mainTextureScale = new Vector2(1.0f, 0.0f);
                                    }
    
                                    if (index > SpriteCount)
                                    {
                                        index = 0;
                                    }
                                }
                            
                                if (MeshFrames != null && MeshFrames.Length > 0)
                                {
                                    if (Time.time > _nextFrameTime)
                                    {
                                        // Shows frame meshFrame and hides the rest. meshFrame runs
                                        // one step past the last frame, in which every frame is
                                        // hidden, and then resets; with 3 frames, frames 0, 1 and
                                        // 2 show, then one blank step, then a new pause. Only this
                                        // branch draws a new pause, so without MeshFrames the
                                        // effect keeps playing once it starts.
                                        for (int j = 0; j < MeshFrames.Length; j++)
                                        {
                                            MeshFrames[j].SetActive(j == meshFrame);
                                        }
                                        meshFrame++;

                                        if (meshFrame > MeshFrames.Length)
                                        {
                                            meshFrame = 0;
                                            MeshFrames[MeshFrames.Length - 1].SetActive(false);

                                            _nextPlayTime = Time.time + UnityEngine.Random.Range(IdleTimeMin, IdleTimeMax);
                                        }

                                        _nextFrameTime = Time.time + _frameStep;
                                    }
                                }

                                _currentOffset += _offsetStep;

                                // With 8 sprites the offset reaches exactly 1.0, which still
                                // shows, and wraps to 0 on the next step.
                                if (_currentOffset > 1.0f)
                                {
                                    _currentOffset = 0.0f;
                                }

                                mat.mainTextureOffset = new Vector2(0.0f, _currentOffset);
                            }
                        }, delegate
                        {
                            ResetTiling(mat);
                        });
                }
            }
        }
    }
}
