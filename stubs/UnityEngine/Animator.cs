// Stand-in for the Unity engine (UnityEngine.Animator): stores triggers and bools. It plays no
// clips, so animation events come from the host through GameObject.SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_triggers = new HashSet<string>();

        public void SetTrigger(string name) { m_triggers.Add(name); }
        /// <summary>Host side: whether a trigger has been set.</summary>
        public bool IsTriggerSet(string name) { return m_triggers.Contains(name); }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out var v) && v; }
    }
}
