// Stand-in for Unity's Instantiate: clones a whole object tree, copying the serialized fields of each component and
// pointing references into the tree at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Clone(comp.gameObject);
                int index = comp.gameObject.components.IndexOf(comp);
                return copy.components[index];
            }
            if (!(original is GameObject go))
            {
                Object o = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, o, new Dictionary<Object, Object>());
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject result = Copy(go, true);
            result.name = go.name + "(Clone)";
            if (result.activeInHierarchy) Engine.Activated(result);
            return result;
        }

        /// <summary>Copies a tree without waking it: into the scene, or as a template.</summary>
        internal static GameObject Copy(GameObject go, bool scene)
        {
            var map = new Dictionary<Object, Object>();
            GameObject result = CopyTree(go, null, scene, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            return result;
        }

        static GameObject CopyTree(GameObject go, Transform parent, bool scene, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(go.name, scene);
            copy.tag = go.tag;
            copy.activeFlag = go.activeFlag;
            map[go] = copy;
            Transform t = copy.transform, src = go.transform;
            map[src] = t;
            if (parent != null) { Engine.roots.Remove(copy); t.parentTransform = parent; parent.children.Add(t); }
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            foreach (Component c in go.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.children) CopyTree(child.gameObject, t, scene, map);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name.EndsWith("k__BackingField")))
                        yield return f;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (Serializable(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType && t.Namespace == "UnityEngine" || t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsValueType;
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null value stays null here, where Unity's serializer fills a null list, array
                // or serializable-class field with an empty one.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) nl.Add(Copy(item, map));
                    return nl;
                case string _: return value;
            }
            Type t = value.GetType();
            if (t.IsValueType) return value;
            object n = Activator.CreateInstance(t);
            CopyFields(value, n, map);
            return n;
        }
    }
}
