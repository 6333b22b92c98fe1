// Stand-in for the Unity engine's serializer: which fields are serialized, the empty values it
// gives them when an object is created, the deep copy made by Instantiate, and reading an .asset
// file (JSON: "$type" with the full type name, then the serialized fields by name, nested objects
// inline, references to other assets as Resources paths).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The project's fields that are public or [SerializeField]; of the engine's own types below
        /// the object and component bases, every field that holds state (the engine serializes its
        /// own types' properties).
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var result = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Serializer).Assembly;
                result.AddRange(t.GetFields(Flags | BindingFlags.DeclaredOnly).Where(f => engine ? IsState(f) : IsSerialized(f)));
            }
            return result;
        }

        private static bool IsState(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static bool IsSerializableClass(Type t)
        {
            // Unlike this stub, Unity's serializer also handles a [Serializable] class with no
            // parameterless constructor, so FillDefaults leaves such a field null and CopyValue
            // copies it as null where Unity would create and copy the object.
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Flags, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>Gives each null serialized string, array, list and serializable class an empty value.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Filling stops once nesting passes depth 7, whereas Unity's serializer goes on down
            // to its depth limit of 10.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) { if (IsSerializableClass(f.FieldType)) FillDefaults(f.GetValue(target), depth + 1); continue; }
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    f.SetValue(target, value);
                    FillDefaults(value, depth + 1);
                }
            }
        }

        /// <summary>Copies the serialized fields of <paramref name="source"/> into <paramref name="target"/>.</summary>
        internal static void CopyFields(object source, object target, Func<Object, Object> mapReference)
        {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, mapReference));
        }

        private static object CopyValue(object value, Type type, Func<Object, Object> mapReference)
        {
            if (value == null) return null;
            if (value is Object o) return mapReference(o);
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), t.GetElementType(), mapReference), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, t.GetGenericArguments()[0], mapReference));
                return copy;
            }
            if (t.IsValueType) return value;
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, mapReference);
                return copy;
            }
            return null;
        }

        // ------------------------------------------------------------------ .asset files

        internal static Type FindType(string fullName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        internal static ScriptableObject ReadAsset(string json, string name)
        {
            var obj = JObject.Parse(json);
            var type = FindType((string)obj["$type"]);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("The asset '" + name + "' names an unknown ScriptableObject type '" + (string)obj["$type"] + "'.");
                return null;
            }
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = name;
            ReadFields(obj, asset);
            return asset;
        }

        private static void ReadFields(JObject obj, object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var token = obj[f.Name];
                if (token != null) f.SetValue(target, ReadValue(token, f.FieldType));
            }
        }

        private static object ReadValue(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load((string)token, type);
            if (type.IsArray)
            {
                var items = ((JArray)token).Select(i => ReadValue(i, type.GetElementType())).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var i in (JArray)token) list.Add(ReadValue(i, type.GetGenericArguments()[0]));
                return list;
            }
            if (token is JObject o && !type.IsPrimitive)
            {
                // Like the engine, a class without a parameterless constructor is made without one.
                var value = type.IsValueType || type.GetConstructor(Flags, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) FillDefaults(value);
                ReadFields(o, value);
                return value;
            }
            return token.ToObject(type);
        }
    }
}
