/*
 * Boots the player and carries out one typed command line at a time. Boot claims the main thread,
 * sets the data path and registers the scene setups before loading Global, so the Global setup is
 * registered when that scene loads. Execute splits a line into a command word and its rest, then
 * sends the rest to Fingers for touches, to UI components for clicks, typing, toggles and sliders,
 * to Dump for a hierarchy listing, or to Global as a message. The backend is held in one static
 * property: StartBackend creates it once, and StopBackend clears it so it can be started again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Loxodon.Framework.Configurations;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Boots the player (paths, backend replacement, scene setups, the Global scene) and carries out the
    /// typed commands: host-app messages to "Global", the user on UI controls, and the player's own commands.
    /// </summary>
    public static class HostShell
    {
        public static BackendServer Backend { get; private set; }

        /// <summary>The backend port, taken from the test base address in CommonSettings.ini.</summary>
        public static int BackendPort()
        {
            var ini = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Config", "CommonSettings.ini"));
            return new Uri(new PropertiesConfiguration(ini).GetString("szrt.base.test")).Port;
        }

        public static void StartBackend()
        {
            // Repeated calls do nothing while a backend exists.
            if (Backend != null) return;
            Backend = new BackendServer(BackendServer.FindDataDir(), BackendPort());
            Backend.Start();
        }

        public static void StopBackend()
        {
            Backend?.Stop();
            // Cleared after stopping, so the next StartBackend builds a fresh server.
            Backend = null;
        }

        /// <summary>Sets the paths, registers the scene setups and loads Global, whose starter runs at once.</summary>
        public static void Boot(string persistentDataPath)
        {
            Engine.ClaimMainThread();
            Application.persistentDataPath = persistentDataPath;
            SceneSetups.RegisterAll();
            SceneManager.LoadScene("Global");
            Engine.Step();
        }

        /// <summary>Carries out one command line; returns false for quit. A wait is returned in seconds.</summary>
        public static bool Execute(string line, out float wait)
        {
            wait = 0f;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // Only the first space splits, so rest keeps its inner spaces for typed text and
            // messages; args splits rest again. For example, "drag 10 20 300 20 2" drags from
            // (10,20) to (300,20) with two fingers.
            var parts = line.Split(' ', 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (cmd)
            {
                case "quit": return false;
                // Execute does not pause; the seconds go back to the caller through wait. Text
                // that does not parse throws.
                case "wait": wait = float.Parse(rest, CultureInfo.InvariantCulture); break;
                case "dump": Engine.Out.Write(Dump(rest)); break;
                case "click": WithObject(args[0], go => ExecuteEvents.Click(go)); break;
                // Rest was trimmed and begins with the object name, so cutting that name off
                // leaves the text: "type Name hello world" types "hello world".
                case "type": WithComponent<InputField>(args[0], field => field.Type(rest.Substring(args[0].Length).Trim())); break;
                // Any second word other than "on" turns the toggle off.
                case "toggle": WithComponent<Toggle>(args[0], toggle => toggle.isOn = args[1] == "on"); break;
                case "slide": WithComponent<Slider>(args[0], slider => Slide(slider, F(args, 1))); break;
                case "tap": Fingers.Tap(P(args, 0)); break;
                // Each Tap queues Began, Ended and one empty frame, so the second Began comes
                // after four empty frames in all.
                case "dbltap": Fingers.Tap(P(args, 0)); Fingers.Idle(3); Fingers.Tap(P(args, 0)); break;
                case "hold": Fingers.Hold(P(args, 0)); break;
                case "drag": Fingers.Drag(P(args, 0), P(args, 2), args.Length > 4 ? int.Parse(args[4]) : 1); break;
                case "pinch": Fingers.Pinch(F(args, 0)); break;
                case "tilt": Input.acceleration = new Vector3(F(args, 0), F(args, 1), F(args, 2)); break;
                default:
                    // UnitySendMessage("Global", Method, arg), as the host app calls Unity.
                    var global = GameObject.Find("Global");
                    // With no Global object, the command is reported and nothing is sent.
                    if (global == null) { Engine.Out.WriteLine("no object Global"); break; }
                    // The whole rest goes as one string argument; it is empty when the command has
                    // no argument.
                    global.SendMessage(cmd, rest);
                    break;
            }
            return true;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse in any locale; a missing argument throws.
        /// </summary>
        static float F(string[] a, int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        static Vector2 P(string[] a, int i) => new Vector2(F(a, i), F(a, i + 1));

        /// <summary>The user drags a slider's handle: pointer down, the value, pointer up.</summary>
        static void Slide(Slider slider, float normalized)
        {
            var go = slider.gameObject;
            // The same event data serves down and up, and handlers on child objects such as the
            // handle receive it too.
            var data = new PointerEventData(EventSystem.current) { pointerPress = go, selectedObject = go };
            foreach (var h in go.GetComponentsInChildren<IPointerDownHandler>()) h.OnPointerDown(data);
            // The normalized value maps onto the slider's range: with min 0 and max 10, a value of
            // 0.3 sets 3.
            slider.normalizedValue = normalized;
            foreach (var h in go.GetComponentsInChildren<IPointerUpHandler>()) h.OnPointerUp(data);
        }

        static void WithObject(string name, Action<GameObject> act)
        {
            // GameObject.Find finds only active objects, hence the wording of the message.
            var go = GameObject.Find(name);
            if (go == null) Engine.Out.WriteLine("no active object " + name);
            else act(go);
        }

        /// <summary>The named object's control of type T; a missing one is told, as a missing object is.</summary>
        static void WithComponent<T>(string name, Action<T> act) where T : Component => WithObject(name, go =>
        {
            var c = go.GetComponent<T>();
            if (c == null) Engine.Out.WriteLine("no " + typeof(T).Name + " on " + name);
            else act(c);
        });

        /// <summary>The hierarchy with active state and Text and field values, of every scene or of the named object.</summary>
        public static string Dump(string name = "")
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                // Each level indents two spaces; in a whole dump the roots sit at depth 1 under
                // their scene line.
                sb.Append(' ', depth * 2).Append(t.name);
                if (!t.gameObject.activeSelf) sb.Append(" [inactive]");
                var text = t.GetComponent<Text>();
                if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
                var field = t.GetComponent<InputField>();
                if (field != null) sb.Append(" input=\"").Append(field.text).Append('"');
                var toggle = t.GetComponent<Toggle>();
                if (toggle != null) sb.Append(toggle.isOn ? " on" : " off");
                var slider = t.GetComponent<Slider>();
                if (slider != null) sb.Append(" value=").Append(slider.value.ToString("0.####", CultureInfo.InvariantCulture));
                var animator = t.GetComponent<Animator>();
                if (animator != null) sb.Append(" speed=").Append(animator.GetFloat("speed").ToString("0.###", CultureInfo.InvariantCulture));
                var collider = t.GetComponent<Collider>();
                if (t.GetComponent<Camera>() != null || collider != null) sb.Append(" pos=").Append(t.position.ToString("0.###"));
                if (collider != null && !collider.enabled) sb.Append(" [collider off]");
                var renderer = t.GetComponent<Renderer>();
                if (renderer != null && !renderer.enabled) sb.Append(" [renderer off]");
                var mat = renderer?.sharedMaterial;
                if (mat != null) sb.Append(" mat=").Append(mat.name);
                // Every float property of the shared material is listed with its value.
                if (mat != null) foreach (var p in mat.GetPropertyNames(MaterialPropertyType.Float)) sb.Append(' ').Append(p).Append('=').Append(mat.GetFloat(p).ToString(CultureInfo.InvariantCulture));
                var image = t.GetComponent<Image>();
                // The fill appears only when it is below 1.
                if (image != null && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name).Append(image.fillAmount < 1f ? " fill=" + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) : "");
                var raw = t.GetComponent<RawImage>();
                // A texture with no name that is a Texture2D is shown by the length of its RawData
                // instead of a name.
                if (raw != null && raw.texture != null) sb.Append(" texture=").Append(string.IsNullOrEmpty(raw.texture.name) && raw.texture is Texture2D png ? png.RawData.Length + " downloaded bytes" : raw.texture.name);
                sb.AppendLine();
                foreach (Transform c in t) Walk(c, depth + 1);
            }
            if (!string.IsNullOrEmpty(name))
            {
                // Find sees only active objects, so the fallback searches every Transform,
                // inactive ones included, and takes the first with the name.
                var go = GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
                if (go == null) return "no object " + name + "\n";
                Walk(go.transform, 0);
                return sb.ToString();
            }
            // With no name given, every loaded scene is listed in order.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                sb.AppendLine("scene " + scene.name);
                foreach (var root in scene.GetRootGameObjects()) Walk(root.transform, 1);
            }
            return sb.ToString();
        }
    }
}
