// Stand-in for the Unity engine's animation (UnityEngine.Animator, AnimationClip, AnimatorOverrideController ...): not the engine; keeps parameters and requested states, plays nothing.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public bool isLooping { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
    }

    public class AnimationEvent
    {
        public float floatParameter;
        public int intParameter;
        public string stringParameter = "";
        public AnimatorClipInfo animatorClipInfo { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }

        /// <summary>
        /// Matches only the exact name that Play was given, compared by hash. A state played as
        /// "Run" is not found as "Base Layer.Run", whereas Unity's IsName accepts either the short
        /// name or the full path.
        /// </summary>
        public bool IsName(string name) { return Animator.Hash(name) == shortNameHash; }
    }

    // The layers the controller declares, in order; the first is the base layer.
    public class RuntimeAnimatorController : Object
    {
        public string[] layers = { "Base Layer" };
    }

    // Keeps the clip overrides by the original clip's name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
            if (controller != null) layers = controller.layers;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                return overrides.TryGetValue(name, out clip) ? clip : null;
            }
            set { overrides[name] = value; }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
                if (pair.Key != null) this[pair.Key.name] = pair.Value;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Keeps its parameters, the layers its controller declares (the base layer alone without one),
    // layer weights and the state last asked for on each layer. Nothing plays, so a state's
    // normalized time stays where Play put it and no transition is ever running.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        static readonly string[] baseLayerOnly = { "Base Layer" };

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        // The trigger most recently set, for tests to see what the game asked for.
        public string lastTrigger { get; private set; }

        string[] layerNames { get { return runtimeAnimatorController != null ? runtimeAnimatorController.layers : baseLayerOnly; } }

        public int layerCount { get { return layerNames.Length; } }
        public int GetLayerIndex(string layerName) { return Array.IndexOf(layerNames, layerName); }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }

        public void SetTrigger(string name)
        {
            // The trigger stays true until ResetTrigger, since no transition ever consumes it
            // here. In Unity, a transition that fires on a trigger clears it.
            bools[name] = true;
            lastTrigger = name;
        }

        public void ResetTrigger(string name) { bools[name] = false; }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            if (layerWeights.TryGetValue(layerIndex, out weight)) return weight;
            return layerIndex == 0 ? 1f : 0f;
        }

        public void Play(string stateName, int layer, float normalizedTime) { Play(Hash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            AnimatorStateInfo state = new AnimatorStateInfo();
            state.shortNameHash = stateNameHash;
            // Both infinities, including Unity's default argument, become 0 here, so the state is
            // always put at its start.
            state.normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
            states[layer] = state;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo state;
            return states.TryGetValue(layerIndex, out state) ? state : new AnimatorStateInfo();
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public bool IsInTransition(int layerIndex) { return false; }

        internal static int Hash(string name) { return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? "")); }
    }
}
