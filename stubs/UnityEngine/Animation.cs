// Stand-in for Unity's Animator and StateMachineBehaviour (UnityEngine): states by name, parameters kept; not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public string currentState { get; private set; }

        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!stateBehaviours.TryGetValue(state, out var list)) stateBehaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        public void Play(string stateName)
        {
            currentState = stateName;
            if (!enabled || !stateBehaviours.TryGetValue(stateName, out var list)) return;
            foreach (var b in list.ToArray()) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }
}
