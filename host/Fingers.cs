using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The user's fingers on the screen: each command queues the touches of the coming frames, and the
    /// frame loop hands one set to the Input stand-in before every frame. A hold keeps the finger down
    /// until the next finger command, so "hold" then "drag" drags with the held finger.
    /// </summary>
    public static class Fingers
    {
        static readonly Queue<Touch[]> frames = new Queue<Touch[]>();
        static Vector2? held;
        public const int MoveFrames = 10;
        public const float HoldSeconds = 1.2f;

        /// <summary>Called by the frame loop before each frame.</summary>
        public static void BeforeFrame()
        {
            if (frames.Count > 0) Input.SetTouches(frames.Dequeue());
            else if (held.HasValue) Input.SetTouches(T(0, held.Value, Vector2.zero, TouchPhase.Stationary));
            else Input.SetTouches();
        }

        public static bool Busy => frames.Count > 0;

        static Touch T(int id, Vector2 p, Vector2 delta, TouchPhase phase) =>
            new Touch { fingerId = id, position = p, deltaPosition = delta, phase = phase, deltaTime = Engine.FrameTime, tapCount = 1 };

        static void Release()
        {
            if (!held.HasValue) return;
            frames.Enqueue(new[] { T(0, held.Value, Vector2.zero, TouchPhase.Ended) });
            frames.Enqueue(new Touch[0]);
            held = null;
        }

        public static void Idle(int n) { for (int i = 0; i < n; i++) frames.Enqueue(new Touch[0]); }

        public static void Tap(Vector2 p)
        {
            Release();
            frames.Enqueue(new[] { T(0, p, Vector2.zero, TouchPhase.Began) });
            frames.Enqueue(new[] { T(0, p, Vector2.zero, TouchPhase.Ended) });
            frames.Enqueue(new Touch[0]);
        }

        public static void Hold(Vector2 p)
        {
            Release();
            frames.Enqueue(new[] { T(0, p, Vector2.zero, TouchPhase.Began) });
            int n = Mathf.CeilToInt(HoldSeconds / Engine.FrameTime);
            for (int i = 0; i < n; i++) frames.Enqueue(new[] { T(0, p, Vector2.zero, TouchPhase.Stationary) });
            held = p;
        }

        /// <summary>One finger (or two side by side, 100 px apart) moves from a to b over MoveFrames frames.</summary>
        public static void Drag(Vector2 a, Vector2 b, int fingers = 1)
        {
            bool continuing = held.HasValue && fingers == 1;
            if (continuing) a = held.Value;
            held = null;
            var offset = new Vector2(100, 0);
            Touch[] Set(Vector2 p, Vector2 d, TouchPhase ph) => fingers == 1 ? new[] { T(0, p, d, ph) } : new[] { T(0, p, d, ph), T(1, p + offset, d, ph) };
            if (!continuing) frames.Enqueue(Set(a, Vector2.zero, TouchPhase.Began));
            Vector2 prev = a;
            for (int i = 1; i <= MoveFrames; i++)
            {
                var p = Vector2.Lerp(a, b, (float)i / MoveFrames);
                frames.Enqueue(Set(p, p - prev, TouchPhase.Moved));
                prev = p;
            }
            Lift(Set(b, Vector2.zero, TouchPhase.Ended));
        }

        /// <summary>Two fingers around the screen centre, 200 px apart, spread to 200 * factor px.</summary>
        public static void Pinch(float factor)
        {
            Release();
            var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float d0 = 100f, d1 = 100f * factor;
            Touch[] Set(float d, float prevD, TouchPhase ph) => new[]
            {
                T(0, c - new Vector2(d, 0), new Vector2(prevD - d, 0), ph),
                T(1, c + new Vector2(d, 0), new Vector2(d - prevD, 0), ph),
            };
            frames.Enqueue(Set(d0, d0, TouchPhase.Began));
            float prev = d0;
            for (int i = 1; i <= MoveFrames; i++)
            {
                float d = Mathf.Lerp(d0, d1, (float)i / MoveFrames);
                frames.Enqueue(Set(d, prev, TouchPhase.Moved));
                prev = d;
            }
            Lift(Set(d1, d1, TouchPhase.Ended));
        }

        /// <summary>Lifts the fingers of the last set; a second finger leaves one frame before the first, as real fingers do.</summary>
        static void Lift(Touch[] last)
        {
            if (last.Length > 1) frames.Enqueue(new[] { T(0, last[0].position, Vector2.zero, TouchPhase.Stationary), last[1] });
            frames.Enqueue(new[] { last[0] });
            frames.Enqueue(new Touch[0]);
        }

        public static void Reset() { frames.Clear(); held = null; }
    }
}
