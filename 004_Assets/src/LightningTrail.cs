/*
 * Draws a lightning bolt as a flat strip on a separate generator object and animates it by sliding
 * the selected material's texture offset every frame. Awake or ValidateSetup builds the generator
 * with a per-frame callback, ThrowLightning picks a material by length, builds the mesh and starts
 * the animation, and Done schedules the generator's destruction. Both materials are edited as
 * shared assets, so their tiling is reset on Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightningTrail : MonoBehaviour
{
    public float SampleRate = 0.2f;
    public float DetachDelay = 0.5f;
    public float MinHeight = 0.75f;
    public float LodSwitchDistance = 2f;
    public Material LightningMat;
    public Material ShortLightninMat;
    public int SpriteCount = 8;
    [Header("Debug")]
    public Transform[] Points;

    private MeshGenerator _meshGen;
    private float _offsetStep;
    private float _currentOffset;
    private bool _running;
    private bool _short;

    public void ThrowLightning(List<Vector3> points, float worldLenght, Camera cam)
    {
        if (points.Count > 1)
        {
            Vector3 orientation = cam.transform.up;
            // Length 4 with 8 sprites gives width 0.5, raised to MinHeight 0.75.
            float width = Mathf.Max(worldLenght / SpriteCount, MinHeight);
            _short = worldLenght < LodSwitchDistance;
            MeshRenderer rend = _meshGen.GetComponent<MeshRenderer>();
            if (rend != null)
            {
                rend.sharedMaterial = !_short ? LightningMat : ShortLightninMat;
            }
            Debug.Log("Using short lod");
            // Resampling is off, so the points are used as given and SampleRate has no effect
            // here.
            _meshGen.GenerateMesh(points, width, width, worldLenght, orientation, false, SampleRate);
            _running = true;
        }
    }

    public void Done()
    {
        // With DetachDelay at zero or below the generator object is not destroyed.
        if (DetachDelay > 0f)
        {
            Destroy(_meshGen.gameObject, DetachDelay);
        }
    }

    public void ValidateSetup()
    {
        if (_meshGen == null)
        {
            _meshGen = gameObject.GetComponentInChildren<MeshGenerator>();
            if (_meshGen == null)
            {
                CreateMeshGen();
            }
            else
            {
                // A generator found in the children gets an empty callback, so its texture does
                // not animate.
                _meshGen.Create(() => {});
            }
            _offsetStep = 1f / SpriteCount;
            ResetTiling(LightningMat);
            ResetTiling(ShortLightninMat);
        }
    }

    protected void Awake()
    {
        CreateMeshGen();
        _offsetStep = 1f / SpriteCount;
        ResetTiling(LightningMat);
        ResetTiling(ShortLightninMat);
    }

    protected void OnDestroy()
    {
        ResetTiling(LightningMat);
        ResetTiling(ShortLightninMat);
    }

    private void ResetTiling(Material mat)
    {
        // Shows one of SpriteCount vertical slices of the texture, starting at the first.
        mat.mainTextureScale = new Vector2(1f, 1f / SpriteCount);
        mat.mainTextureOffset = new Vector2(0f, 0f);
    }

    private void CreateMeshGen()
    {
        // A new root object placed at this position, not a child of it.
        GameObject generator = new GameObject();
        generator.transform.position = transform.position;
        generator.name = "MeshGenerator";
        _meshGen = generator.AddComponent<MeshGenerator>();
        MeshRenderer rend = generator.AddComponent<MeshRenderer>();
        Material selectedMat = !_short ? LightningMat : ShortLightninMat;
        rend.sharedMaterial = selectedMat;
        int index = 0;
        _meshGen.Create(() =>
        {
            if (_running)
            {
                selectedMat = !_short ? LightningMat : ShortLightninMat;
                index++;
                // Even frames show a full slice; odd frames set vertical scale 0, collapsing the
                // strip to one texture row.
                if (index % 2 == 0)
                {
                    selectedMat.mainTextureScale = new Vector2(1f, 1f / SpriteCount);
                }
                else
                {
                    selectedMat.mainTextureScale = new Vector2(1f, 0f);
                }
                // With 8 sprites the offset steps 0.125 per frame up to 1.0, then wraps to 0.
                _currentOffset += _offsetStep;
                if (_currentOffset > 1f)
                {
                    _currentOffset = 0f;
                }
                selectedMat.mainTextureOffset = new Vector2(0f, _currentOffset);
            } 
        });
    }
}
