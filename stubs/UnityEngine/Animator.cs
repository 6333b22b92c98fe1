// Stand-in for the Unity engine (UnityEngine.Animator): stores triggers and parameters. It plays no
// clips, so animation events come from the host through GameObject.SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        private readonly HashSet<string> m_triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { m_triggers.Add(name); }
        public void ResetTrigger(string name) { m_triggers.Remove(name); }
        /// <summary>Host side: whether a trigger is set and not yet reset.</summary>
        public bool IsTriggerSet(string name) { return m_triggers.Contains(name); }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out var v) && v; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public int GetInteger(string name) { return m_ints.TryGetValue(name, out var v) ? v : 0; }
    }
}
