// Stand-in for the Unity engine: asset bundles in the plain bundle format {"name": ..., "assets": {name: prefab}}.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, GameObject> m_Assets = new Dictionary<string, GameObject>();

        /// <summary>
        /// The bytes are read as UTF-8 JSON in the plain bundle format, not Unity's binary bundle
        /// format. Each asset becomes a GameObject, so LoadAsset&lt;T&gt; for a non-GameObject type
        /// gives null.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            JsonElement root;
            try { root = JsonDocument.Parse(Encoding.UTF8.GetString(binary)).RootElement; }
            catch (JsonException) { Debug.LogError("Failed to read data for the AssetBundle."); return null; }
            string name = root.GetProperty("name").GetString();
            if (s_Loaded.Any(b => b.name == name)) { Debug.LogError($"The AssetBundle '{name}' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            var ab = new AssetBundle { name = name };
            foreach (var a in root.GetProperty("assets").EnumerateObject())
            {
                var go = PrefabBuilder.Build(a.Value, true); go.name = a.Name; ab.m_Assets[a.Name] = go;
            }
            s_Loaded.Add(ab);
            return ab;
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest(LoadFromMemory(binary)); r.Complete(); return r; }
        public static AssetBundle LoadFromFile(string path) => System.IO.File.Exists(path) ? LoadFromMemory(System.IO.File.ReadAllBytes(path)) : null;
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.ToList();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToList()) b.Unload(unloadAllObjects); }

        public Object[] LoadAllAssets() => m_Assets.Values.Cast<Object>().ToArray();
        public T[] LoadAllAssets<T>() where T : Object => m_Assets.Values.OfType<T>().ToArray();
        public T LoadAsset<T>(string name) where T : Object => m_Assets.TryGetValue(name, out var g) ? g as T : null;
        public Object LoadAsset(string name) => m_Assets.TryGetValue(name, out var g) ? g : null;
        public string[] GetAllAssetNames() => m_Assets.Keys.ToArray();
        public bool Contains(string name) => m_Assets.ContainsKey(name);
        public AssetBundleRequest LoadAllAssetsAsync() { var r = new AssetBundleRequest(LoadAllAssets()); r.Complete(); return r; }
        /// <summary>
        /// The argument is ignored and no loaded asset is destroyed, unlike Unity when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); m_Destroyed = true; }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; } internal AssetBundleCreateRequest(AssetBundle b) { assetBundle = b; } }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; }
        public Object asset => allAssets.FirstOrDefault();
        internal AssetBundleRequest(Object[] a) { allAssets = a; }
    }
}
