// Stand-in for Unity's animation types (Animator, Animation, clips, controllers, state info): inert holders; no animation runs, parameters and the named state are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name ?? "";
            _normalizedTime = normalizedTime;
        }

        public int fullPathHash { get { return Animator.StringToHash(_name ?? ""); } }
        public float normalizedTime { get { return _normalizedTime; } }

        public bool IsName(string name)
        {
            return (_name ?? "") == name;
        }
    }

    public struct AnimatorTransitionInfo
    {
        private readonly int _nameHash;

        public int nameHash { get { return _nameHash; } }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationEvent
    {
        public string stringParameter { get; set; }
    }

    public class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }
    }

    // No state machine runs: the state is the entry state "Idle" until Play or CrossFade names another;
    // triggers and bools are only kept.
    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private string _state = "Idle";
        private float _stateTime;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) { _triggers.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public void SetBool(string name, bool value) { _bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return _bools.TryGetValue(name, out v) && v;
        }

        public void Play(string stateName)
        {
            _state = stateName;
            _stateTime = 0f;
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(stateName);
        }

        public void StopPlayback() { }

        public void Update(float deltaTime)
        {
            _stateTime += deltaTime * speed;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state, _stateTime);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        // CRC-32 of the name, a stable id for a state or parameter name.
        internal static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }
}
