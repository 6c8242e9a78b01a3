// Stand-in for Unity's animation components: no animation plays; an Animator keeps its parameters by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { _bools[name] = value; }

        // A trigger is a bool that stays set until a transition (none run here) consumes it.
        public void SetTrigger(string name) { _bools[name] = true; }

        public void SetInteger(string name, int value) { _ints[name] = value; }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public sealed class Animation : Behaviour { }

    public sealed class AnimationClip : Object { }
}
