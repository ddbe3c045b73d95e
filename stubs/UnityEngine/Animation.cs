// Stand-in for the Unity engine: Animator, RuntimeAnimatorController and the legacy Animation. They keep their state
// (the state played, the parameters, clip speeds); nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) => m_Name == name;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        string m_State = "";
        internal override Object ShallowCopy() { var a = (Animator)base.ShallowCopy(); a.m_Floats = new Dictionary<string, float>(m_Floats); return a; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void Play(string stateName) => m_State = stateName;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_State };
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    /// <summary>Clips are known by name only: asking for one that was never seen makes its state, as a blank placeholder.</summary>
    public sealed class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        internal override Object ShallowCopy()
        {
            var a = (Animation)base.ShallowCopy(); a.m_States = new Dictionary<string, AnimationState>();
            foreach (var kv in m_States) a.m_States[kv.Key] = new AnimationState { name = kv.Key, speed = kv.Value.speed };
            return a;
        }
        public AnimationState this[string name] => m_States.TryGetValue(name, out var s) ? s : m_States[name] = new AnimationState { name = name };
        string m_Playing;
        public bool isPlaying => m_Playing != null && isActiveAndEnabled;
        /// <summary>Plays the default clip: the first one known.</summary>
        public bool Play() { foreach (var k in m_States.Keys) return Play(k); return false; }
        public bool Play(string animation) { _ = this[animation]; m_Playing = animation; return true; }
    }
}
