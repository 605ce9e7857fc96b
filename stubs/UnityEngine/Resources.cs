// Stands in for Unity's engine (UnityEngine.Resources, TextAsset): loads from the project's Resources/ folder:
// text assets (<path>.txt, .json, .bytes) and views (<path>.view.json, see ViewLoader); art that is not in
// the repo (textures, sprites, sounds, materials, meshes) loads as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string folder;

        // The Resources folder (stand-in only): set by the host, or found beside Assembly-CSharp.csproj above the
        // current or the application's folder.
        public static string Folder
        {
            get
            {
                if (folder == null)
                    folder = FindFolder(Directory.GetCurrentDirectory()) ?? FindFolder(AppContext.BaseDirectory);
                return folder;
            }
            set
            {
                folder = value;
                loaded.Clear();
            }
        }

        static string FindFolder(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                    return Path.Combine(dir.FullName, "Resources");
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            bool wantsView = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            bool wantsText = type == typeof(Object) || type == typeof(TextAsset);
            var view = wantsView ? LoadView(path) : null;
            if (view != null)
                return typeof(Component).IsAssignableFrom(type) ? (Object)view.GetComponent(type) : view;
            var text = wantsText ? LoadText(path) : null;
            if (text != null || wantsText || wantsView)
                return text;
            return Placeholder(path, type);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request is already complete when returned,
            // unlike Unity, where it finishes over later frames.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        /// <summary>
        /// Nothing is freed here: the asset stays in the cache and later loads of its path still
        /// return it, unlike Unity, which releases it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once and leaves the cache as it is, whereas Unity unloads assets
            // nothing refers to over later frames.
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        static GameObject LoadView(string path)
        {
            Object cached;
            if (loaded.TryGetValue("view:" + path, out cached))
                return (GameObject)cached;
            var file = Folder == null ? null : Path.Combine(Folder, path + ".view.json");
            if (file == null || !File.Exists(file))
                return null;
            var view = ViewLoader.Load(File.ReadAllText(file), Path.GetFileName(path));
            loaded["view:" + path] = view;
            return view;
        }

        static TextAsset LoadText(string path)
        {
            Object cached;
            if (loaded.TryGetValue("text:" + path, out cached))
                return (TextAsset)cached;
            if (Folder == null)
                return null;
            foreach (var extension in new[] { ".txt", ".json", ".bytes" })
            {
                var file = Path.Combine(Folder, path + extension);
                if (File.Exists(file))
                {
                    var asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    loaded["text:" + path] = asset;
                    return asset;
                }
            }
            return null;
        }

        // Art the repo does not hold: a blank object of the asked type, named after the path.
        static Object Placeholder(string path, Type type)
        {
            Object asset;
            if (type == typeof(Texture) || type == typeof(Texture2D))
                asset = new Texture2D(4, 4);
            else if (type == typeof(Material))
                asset = new Material((Material)null);
            else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            else
                asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
