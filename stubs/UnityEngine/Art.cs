// Stand-in for the Unity engine: art assets (textures, sprites, materials, shaders, fonts, sounds). Nothing draws;
// they keep their values, and missing art is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public byte[] RawData { get; private set; } = new byte[0];
        /// <summary>
        /// LoadImage keeps the bytes without decoding them, so width and height stay as they were,
        /// unlike Unity, which resizes the texture to the image. EncodeToPNG then returns those
        /// same bytes.
        /// </summary>
        public bool LoadImage(byte[] data) { RawData = data ?? new byte[0]; return data != null && data.Length > 0; }
        public void Apply() { }
        public byte[] EncodeToPNG() => RawData;
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => s_Globals.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero;
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out var v) && v is float x ? x : 0f;
    }
    public class Font : Object { }
    /// <summary>
    /// length is always zero, unlike Unity's clip duration.
    /// </summary>
    public sealed class AudioClip : Object { public float length => 0f; }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) => (Sprite)Resources.Placeholder(typeof(Sprite), name);
        public int spriteCount => 0;
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
