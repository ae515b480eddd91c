// Stand-in for Unity's Animator, plain: parameters, triggers that switch the current state, and
// clips per state whose AnimationEvents call methods by name on the animator's object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter = "";
    }

    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        public float length { get { return m_Length; } set { m_Length = value; } }
        public bool isLooping { get { return m_Loop; } set { m_Loop = value; } }
        public AnimationEvent[] events { get { return m_Events; } set { m_Events = value; } }
    }

    /// <summary>A controller is a set of states, each with the clip it plays; a state's name is the
    /// trigger that enters it, and a clip that does not loop returns to "Idle" when done.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
        public void AddState(string stateName, AnimationClip clip) { states[stateName] = clip; }
        internal virtual AnimationClip ClipFor(string state) { AnimationClip c; return states.TryGetValue(state, out c) ? c : null; }
        public AnimationClip[] animationClips { get { return states.Values.Where(c => c != null).ToArray(); } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : null; } set { overrides[name] = value; } }
        internal override AnimationClip ClipFor(string state)
        {
            AnimationClip c = runtimeAnimatorController == null ? null : runtimeAnimatorController.ClipFor(state);
            AnimationClip o;
            return c != null && overrides.TryGetValue(c.name, out o) && o != null ? o : c;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Unity's IsName also matches a "Layer.State" full path; here only the plain state name
        /// matches.
        /// </summary>
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Idle";
        readonly List<string> pending = new List<string>();
        float stateTime;
        static readonly List<Animator> animators = new List<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>Enters the trigger's state at once, unless a clip that does not loop is still playing:
        /// then the trigger waits, in the order triggers came, until that clip ends.</summary>
        public void SetTrigger(string name)
        {
            AnimationClip clip = Clip;
            if (clip != null && !clip.isLooping && stateTime < clip.length) { if (!pending.Contains(name)) pending.Add(name); }
            else Enter(name);
        }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = Clip;
            // layerIndex is ignored, as this stub has one layer. For a looping clip,
            // normalizedTime here drops back each time Advance wraps stateTime, whereas in Unity
            // its integer part counts the loops.
            return new AnimatorStateInfo { state = state, normalizedTime = clip == null ? 0f : stateTime / Math.Max(clip.length, 1e-4f) };
        }

        AnimationClip Clip { get { return m_Controller == null ? null : m_Controller.ClipFor(state); } }

        void Enter(string newState)
        {
            if (m_Controller == null || m_Controller.ClipFor(newState) == null) return;
            pending.Remove(newState);
            state = newState;
            stateTime = 0f;
        }

        void OnEnable() { animators.Add(this); }
        void OnDisable() { animators.Remove(this); }

        internal static void Tick(float dt, float unscaledDt)
        {
            // AnimatePhysics runs here with scaled frame time on each frame, not in the physics
            // step as in Unity.
            foreach (Animator a in animators.ToList()) if (a) a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDt : dt);
        }

        void Advance(float dt)
        {
            AnimationClip clip = Clip;
            if (clip == null || dt <= 0f) return;
            string current = state;
            float from = stateTime;
            stateTime += dt;
            // Each event calls its method with stringParameter only; Unity can also pass the
            // float, int, object or AnimationEvent parameter that the method takes.
            foreach (AnimationEvent e in clip.events)
                if (e.time > from - (from == 0f ? 1e-6f : 0f) && e.time <= stateTime && state == current)
                    gameObject.SendMessage(e.functionName, e.stringParameter);
            if (state != current || stateTime < clip.length) return;
            if (clip.isLooping) { stateTime -= clip.length; return; }
            string next = pending.Count > 0 ? pending[0] : "Idle";
            pending.Remove(next);
            Enter(next);
        }
    }
}
