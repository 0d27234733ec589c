// Stand-in for UnityEngine.Animator (Unity engine): records the state asked for and the parameters set; no clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        // Stand-in only: the state last started by Play, PlayInFixedTime or CrossFadeInFixedTime (null before that and after Stop).
        public string currentState { get; private set; }

        public void Play(string stateName) { currentState = stateName; }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { currentState = stateName; }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { currentState = stateName; }
        public void Stop() { currentState = null; }

        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        // A trigger stays set until ResetTrigger (no transition consumes it); GetBool reads it, as in Unity.
        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }
}
