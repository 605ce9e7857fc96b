/*
 * Builds and owns a dynamic mesh that GenerateMesh fills with a strip of quads along a polyline
 * facing a given orientation, and calls a stored callback every frame from Update. Create must run
 * before GenerateMesh, which otherwise logs an error; OnDestroy destroys the mesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MeshGenerator : MonoBehaviour
{
    private MeshFilter _mf;
    private Mesh _mesh;
    private Action _onUpdate;

    public void Create(Action onUpdate)
    {
        _mf = gameObject.GetComponent<MeshFilter>();
        if(_mf == null)
        {
            _mf = gameObject.AddComponent<MeshFilter>();
        }
        _mesh = new Mesh();
        _mesh.name = "MeshGenerated";
        _mesh.MarkDynamic();
        _mf.sharedMesh = _mesh;
        _onUpdate = onUpdate;
    }

    public void GenerateMesh(List<Vector3> points, float beginWidth, float endWidth, float worldLenght, Vector3 orientation, bool resample, float sampleRate)
    {
        if (_mesh != null && _mf != null)
        {
            List<Vector3> sampled = null;
            if (resample)
            {
                // With resample set, the points go through CatmullRomCurveAnimator.ResamplePoints
                // with sampleRate; otherwise the list is used as passed.
                sampled = CatmullRomCurveAnimator.ResamplePoints(points, sampleRate);
            }
            else
            {
                sampled = points;
            }
            if (sampled != null && sampled.Count > 1)
            {
                _mesh.Clear();
                List<Vector3> vertices = new List<Vector3>();
                List<Vector2> uvs = new List<Vector2>();
                List<int> triangles = new List<int>();
                // Vertices are points offset by this object's position only; its rotation and
                // scale are not applied.
                Vector3 first = sampled[0] - this.transform.position;
                Vector3 last =  sampled[sampled.Count - 1] - this.transform.position;
                float totalDist = Vector3.Distance(first, last);                
                Vector3 orient = orientation.normalized;
                for (int i = 0; i < sampled.Count - 1; i++)
                {
                    Vector3 local = sampled[i] - this.transform.position;
                    Vector3 localNext = sampled[i + 1] - this.transform.position;
                    // Width is lerped by straight-line distance from the first point over the
                    // first-to-last distance, not by length along the path.
                    float currentWidth = Mathf.Lerp(beginWidth, endWidth, Vector3.Distance(first, local) / totalDist);
                    float nextWidth = Mathf.Lerp(beginWidth, endWidth, Vector3.Distance(first, localNext) / totalDist);
                    // Each segment gets its own four vertices: 0 and 3 on the lower edge at this
                    // and the next point, 1 and 2 on the upper edge; three points give 8 vertices.
                    vertices.Add(local - 0.5f * currentWidth * orient);
                    vertices.Add(local + 0.5f * currentWidth * orient);
                    vertices.Add(localNext + 0.5f * nextWidth * orient);
                    vertices.Add(localNext - 0.5f * nextWidth * orient);
                    // U is distance from the first point divided by worldLenght; V is 0 on the
                    // lower edge and 1 on the upper.
                    uvs.Add(new Vector2(Vector3.Distance(local, first) / worldLenght, 0f));
                    uvs.Add(new Vector2(Vector3.Distance(local, first) / worldLenght, 1f));
                    uvs.Add(new Vector2(Vector3.Distance(localNext, first) / worldLenght, 1f));
                    uvs.Add(new Vector2(Vector3.Distance(localNext, first) / worldLenght, 0f));
                    // Two triangles per quad, (0,1,3) and (3,1,2) offset by 4i, so two segments
                    // yield 12 indices.
                    triangles.Add(i * 4);
                    triangles.Add((i * 4) + 1);
                    triangles.Add((i * 4) + 3);
                    triangles.Add((i * 4) + 3);
                    triangles.Add((i * 4) + 1);
                    triangles.Add((i * 4) + 2);
                }
                _mesh.vertices = vertices.ToArray();
                _mesh.uv = uvs.ToArray();
                _mesh.triangles = triangles.ToArray();
                _mesh.RecalculateBounds();
                _mf.sharedMesh = _mesh;
            }
        }
        else
        {
            Debug.LogError("No mesh!");
        }
    }

    protected void OnDestroy()
    {
        if(_mesh != null)
        {
            Destroy(_mesh);
            _mesh = null;
        }
        _mf = null;
        _onUpdate = null;
    }

    protected void Update()
    {
        if (_onUpdate != null)
        {
            _onUpdate();
        }
    }
}
