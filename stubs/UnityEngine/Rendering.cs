// Stand-in for the Unity engine: Material, Renderer and Camera. Nothing draws; rendering calls change state only.
// The camera uses a plain perspective model for its screen/world conversions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Object m_Owner;   // the Renderer whose .material(s) made this instance
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; shaderKeywords = source.shaderKeywords; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        internal Material() { }
        internal override Object ShallowCopy() { var m = (Material)base.ShallowCopy(); m.m_Props = new Dictionary<string, object>(m_Props); m.m_Owner = null; return m; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public string[] shaderKeywords { get; set; } = new string[0];
        public void SetColor(string n, Color c) => m_Props[n] = c;
        public Color GetColor(string n) => m_Props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => m_Props[n] = f;
        public float GetFloat(string n) => m_Props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int i) => m_Props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => m_Props[n] = v;
        public Vector4 GetVector(string n) => m_Props.TryGetValue(n, out var v) && v is Vector4 f ? f : Vector4.zero;
        public void SetTexture(string n, Texture t) => m_Props[n] = t;
        public Texture GetTexture(string n) => m_Props.TryGetValue(n, out var v) ? v as Texture : null;
        /// <summary>
        /// This stub always returns true, whatever the shader. Unity returns whether the material's
        /// shader declares that property.
        /// </summary>
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) { if (!shaderKeywords.Contains(k)) shaderKeywords = shaderKeywords.Append(k).ToArray(); }
        public void DisableKeyword(string k) => shaderKeywords = shaderKeywords.Where(x => x != k).ToArray();
        public bool IsKeywordEnabled(string k) => shaderKeywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
        public string[] GetPropertyNames(MaterialPropertyType type) => m_Props.Where(kv => type == MaterialPropertyType.Float ? kv.Value is float : type == MaterialPropertyType.Vector ? kv.Value is Vector4 || kv.Value is Color : kv.Value is Texture).Select(kv => kv.Key).ToArray();
    }

    public enum MaterialPropertyType { Float, Int, Vector, Matrix, Texture, ConstantBuffer, ComputeBuffer }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = Color.black;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// This stub always gives the screen size, even when targetTexture is set. Unity uses the
        /// target texture's size and the camera's viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        float HalfH => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        /// <summary>Screen pixels (origin bottom-left, z = distance from the camera) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            Vector3 local = orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z)
                                         : new Vector3(nx * HalfH * aspect * p.z, ny * HalfH * p.z, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float z = local.z;
            float nx, ny;
            if (orthographic) { nx = local.x / (orthographicSize * aspect); ny = local.y / orthographicSize; }
            else { float d = Mathf.Abs(z) < 1e-6f ? 1e-6f : z; nx = local.x / (HalfH * aspect * d); ny = local.y / (HalfH * d); }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) { var o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)); return new Ray(o, transform.forward); }
            var far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
        public void Render() { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// This stub ignores depth. Unity keeps it as the bit count of the texture's depth buffer.
        /// </summary>
        public RenderTexture(int w, int h, int depth) { width = w; height = h; }
        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        /// <summary>
        /// This stub returns a fixed value. Unity reports the device's screen dpi, or 0 when it is
        /// unknown.
        /// </summary>
        public static float dpi => 440f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }
}
