// Stand-in for MonsterLove's StateMachine: calls the owner's {State}_Exit and {State}_Enter methods,
// found by name; an Enter that returns IEnumerator runs as a coroutine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        readonly MonoBehaviour owner;
        bool hasState;
        public T State { get; private set; }

        StateMachine(MonoBehaviour owner) => this.owner = owner;
        public static StateMachine<T> Initialize(MonoBehaviour component) => new(component);

        // Changing to the state it is in does nothing.
        public void ChangeState(T newState)
        {
            if (hasState && EqualityComparer<T>.Default.Equals(State, newState)) return;
            if (hasState) owner.Message(State + "_Exit");
            (State, hasState) = (newState, true);
            owner.Message(newState + "_Enter");
        }
    }
}
