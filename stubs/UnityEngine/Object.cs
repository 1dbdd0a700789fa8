// Stand-in for the Unity engine (UnityEngine.Object), written from the game's calls.
// Every engine object: a name, a destroyed flag that makes it compare equal to null,
// Instantiate (copies a GameObject tree with its components) and Destroy (at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives every object an id-based hash and a destroyed flag that makes ==, != and the bool
    /// conversion treat it as null. Destroy and DestroyImmediate pass live objects on to Engine.
    /// Instantiate copies a plain asset by value. For a GameObject or component, CloneTree first
    /// builds the copied tree and records each original in a reference-keyed map. CopyFields then
    /// fills in serialized fields and redirects references into the tree to their copies, so it
    /// must run only after every copy exists. The copy is placed at the original's world pose and
    /// activated as a whole before it is returned.
    /// </summary>
    public class Object
    {
        static int s_nextId = 1;
        readonly int m_id = s_nextId++;
        string m_name = "";

        // Set once the object is really destroyed: from then on it compares equal to null.
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null) return false;
            return Compare(this, o);
        }

        public override int GetHashCode() { return m_id; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        static bool Compare(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return Compare(a, b); }
        public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Kept when a level is loaded: the root of the object's tree is marked.
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }

        // ---- Find ----

        // Active objects and enabled-or-not components on active objects, as the engine does.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Clone(original);
        }

        static Object Clone(Object original)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                // An asset (material, texture, clip...): a copy of its values.
                Object copy = original is Material ? new Material((Material)original) : (Object)original.MemberwiseClone();
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
            GameObject clone = CloneTree(srcGo, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if (src != null && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                if (src is Animation) ((Animation)pair.Value).CopyClips((Animation)src);
            }
            clone.name = srcGo.name + "(Clone)";
            Transform t = clone.transform;
            // A copy starts at the top of the hierarchy, where the original is in the world.
            t.m_localPosition = srcGo.transform.position;
            t.m_localRotation = srcGo.transform.rotation;
            t.m_localScale = srcGo.transform.m_localScale;

            // The copy wakes up as a whole, as if it had just been loaded.
            Engine.Activate(clone);
            return srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name);
            copy.m_activeSelf = src.m_activeSelf;
            copy.layer = src.layer;
            copy.tag = src.tag;
            map[src] = copy;
            Transform st = src.transform, ct = copy.transform;
            map[st] = ct;
            ct.m_localPosition = st.m_localPosition;
            ct.m_localRotation = st.m_localRotation;
            ct.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = copy.CreateComponent(c.GetType());
                map[c] = nc;
            }
            foreach (Transform child in st.m_children.ToArray())
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_parent = ct;
                ct.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        // The engine copies what it serializes: public fields and [SerializeField] ones.
        // References into the copied tree are pointed at the copies.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).m_enabled = sb.m_enabled;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // The engine's own components keep their whole state; the plumbing is rebuilt.
            if (f.DeclaringType.Namespace == "UnityEngine")
                return f.DeclaringType != typeof(Behaviour) && f.DeclaringType != typeof(MonoBehaviour);
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
        }

        // What the engine can store: plain values, engine objects and structs, arrays and lists of
        // those, and [Serializable] classes. A field of any other type keeps the copy's own value.
        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType && type.Namespace == "UnityEngine") return value;
            if (depth > 8) return value;
            Array arr = value as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (IsSerializable(type) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !IsSerializable(f.FieldType)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }

        sealed class RefEq : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
