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
    }
    public class Font : Object { }
    public sealed class AudioClip : Object { public float length => 0f; }
}
