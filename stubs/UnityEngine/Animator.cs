// Stand-in for UnityEngine's Animator, not Unity itself. The clips are assets: the host gives an
// Animator the events its clips fire (a trigger, the seconds into the clip, a method name), and a
// trigger starts its clip at once, so the method is called on the Animator's GameObject when that
// much time has passed while the object is active, as Unity's animation events are.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly List<(string trigger, float seconds, string method)> clipEvents = new List<(string, float, string)>();

        [NonSerialized]
        readonly List<(float remaining, string method)> pending = new List<(float, string)>();

        [NonSerialized]
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Host side: the clip that the trigger starts calls the method after the seconds.</summary>
        public void AddClipEvent(string trigger, float seconds, string method) => clipEvents.Add((trigger, seconds, method));

        public void Rebind()
        {
            pending.Clear();
            bools.Clear();
        }

        public void SetTrigger(string name)
        {
            foreach (var clipEvent in clipEvents)
            {
                if (clipEvent.trigger == name) pending.Add((clipEvent.seconds, clipEvent.method));
            }
            if (pending.Count > 0 && !PlayerLoop.animators.Contains(this)) PlayerLoop.animators.Add(this);
        }

        /// <summary>A trigger starts its clip as soon as it is set, so none is left waiting to reset.</summary>
        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal void Advance(float deltaTime)
        {
            if (destroyed || pending.Count == 0)
            {
                PlayerLoop.animators.Remove(this);
                return;
            }
            if (!enabled || !gameObject.activeInHierarchy) return;
            for (int i = 0; i < pending.Count; i++)
            {
                pending[i] = (pending[i].remaining - deltaTime, pending[i].method);
            }
            foreach (var due in pending.FindAll(p => p.remaining <= 0f))
            {
                pending.Remove(due);
                gameObject.SendMessage(due.method);
            }
        }
    }
}
