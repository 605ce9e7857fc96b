// Stands in for Unity's engine: rendering (Renderer, Material, Texture, Mesh, Camera, ...). These hold what is
// set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] materialList = { new Material((Material)null) { name = "Default-Material" } };

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Material and sharedMaterial give the very same object here, so a change made through one
        /// is seen by every user of it; Unity's material getter instead gives this renderer its own
        /// copy the first time it is read.
        /// </summary>
        public Material material
        {
            get { return materialList.Length > 0 ? materialList[0] : null; }
            set { materialList = new[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            // Both getters hand out the stored array itself, so writing into it changes the
            // renderer; Unity's materials and sharedMaterials return a new array on each read.
            get { return materialList; }
            set { materialList = value; }
        }

        public Material[] sharedMaterials
        {
            get { return materialList; }
            set { materialList = value; }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public Color startColor { get; set; }

        public Color endColor { get; set; }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref points, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }
    }

    // Keeps its properties by name.
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
        }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return Get("_Color", Color.white); }
            set { properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return Get<Texture>("_MainTex", null); }
            set { properties["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return Get("_MainTex_Offset", Vector2.zero); }
            set { properties["_MainTex_Offset"] = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return Get("_MainTex_Scale", new Vector2(1f, 1f)); }
            set { properties["_MainTex_Scale"] = value; }
        }

        T Get<T>(string name, T fallback)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }

        // Shaders are not in the repo: every property is taken.
        public bool HasProperty(string name)
        {
            return true;
        }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { properties[name] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    // A blank texture: its size and pixels are kept, nothing is drawn.
    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // The pixels as RGBA bytes.
        public byte[] GetRawTextureData()
        {
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                data[i * 4] = ToByte(pixels[i].r);
                data[i * 4 + 1] = ToByte(pixels[i].g);
                data[i * 4 + 2] = ToByte(pixels[i].b);
                data[i * 4 + 3] = ToByte(pixels[i].a);
            }
            return data;
        }

        static byte ToByte(float f)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int[] triangles { get; set; } = new int[0];

        public Bounds bounds { get; private set; }

        public void MarkDynamic()
        {
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
                return;
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    // A camera over the screen: an orthographic projection, 5 world units from its centre to the top edge.
    public class Camera : Behaviour
    {
        const float halfHeight = 5f;
        static readonly List<Camera> cameras = new List<Camera>();

        public Camera()
        {
            cameras.Add(this);
        }

        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => !c);
                return cameras.Find(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");
            }
        }

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = halfHeight * 2f / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (halfHeight * 2f);
            var local = transform.InverseTransformPoint(position);
            return new Vector3(local.x * pixelsPerUnit + Screen.width / 2f, local.y * pixelsPerUnit + Screen.height / 2f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = WorldToScreenPoint(position);
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.TransformDirection(Vector3.forward));
        }
    }

    // Unity's legacy on-screen text: holds its text, offset and material.
    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";

        public Vector2 pixelOffset { get; set; }

        public Material material { get; set; } = new Material((Material)null) { name = "Font Material" };
    }

    // Combining meshes only speeds up drawing: nothing to do here.
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
