// Stand-in for UnityEngine.Animator (Unity engine): records the state asked for and the integer parameters set; no clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public float speed { get; set; } = 1f;

        // Stand-in only: the state last started by Play, PlayInFixedTime or CrossFadeInFixedTime (null before that and after Stop).
        public string currentState { get; private set; }

        public void Play(string stateName) { currentState = stateName; }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { currentState = stateName; }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { currentState = stateName; }
        public void Stop() { currentState = null; }
        // Evaluates the animator at once; with no clip playing there is nothing more to apply.
        public void Update(float deltaTime) { }

        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        // No state machine runs here, so float parameters and triggers have no reader.
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
    }
}
