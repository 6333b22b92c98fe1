// Stand-in for the Unity engine: Object.Instantiate. Clones a GameObject hierarchy and copies each
// component's serialized fields; references into the cloned hierarchy point at the clones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                Serializer.CopyFields(so, copy, o => o);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            Func<Object, Object> mapReference = o => map.TryGetValue(o, out var c) ? c : o;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, mapReference);
                else if (pair.Key is RectTransform rt) ((RectTransform)pair.Value).sizeDelta = rt.sizeDelta;

            var t = clone.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null) t.SetParent(parent, worldSpace);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            // The clone wakes up (Awake, OnEnable) once it is whole, when it is active.
            bool active = source.m_activeSelf;
            clone.m_activeSelf = false;
            clone.SetActive(active);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { hideFlags = source.hideFlags };
            clone.m_activeSelf = false;
            map[source] = clone;
            foreach (var c in source.m_components)
            {
                Component copy;
                if (c is RectTransform) copy = clone.AddComponent<RectTransform>();
                else if (c is Transform) copy = clone.transform;
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_gameObject = clone;
                    clone.m_components.Add(copy);
                    if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children())
            {
                var childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localRotation = child.localRotation;
                childClone.transform.localScale = child.localScale;
                childClone.m_activeSelf = child.gameObject.m_activeSelf;
            }
            return clone;
        }
    }
}
