// Stand-in for UnityEngine's Object and ScriptableObject, not Unity itself: the least that runs the
// game's scripts on .NET. Destroy takes effect at the end of the frame, a destroyed object equals null,
// and Instantiate copies an object with its children, components and fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null), bNull = ReferenceEquals(b, null);
            if (aNull && bNull) return true;
            if (aNull) return b.destroyed;
            if (bNull) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the object through scene loads;
        /// PlayerLoop.UnloadAll here destroys it with the rest of the scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

        /// <summary>
        /// This stub ignores the rotation, while Unity gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, position);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);

        static Object Clone(Object original, Transform parent, Vector3? position)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + " (Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + " (Clone)";
            if (parent != null) root.transform.parent = parent;
            if (position.HasValue) root.transform.position = position.Value;
            if (root.activeInHierarchy) PlayerLoop.ActivationChanged(root, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            // Only position and euler angles are copied here, while Unity's copy also keeps the
            // source's scale.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour) ((Behaviour)target).enabled = behaviour.enabled;
            for (Type type = source.GetType(); type != null && type.Assembly != typeof(Object).Assembly || IsEngineData(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized) field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        // Engine types below Component and ScriptableObject whose own fields are data (a clip, a text).
        static bool IsEngineData(Type type) => type != null && type != typeof(Object) && type != typeof(Component)
            && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject)
            && type != typeof(Transform) && type != typeof(RectTransform) && type != typeof(object);

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.Assembly != typeof(object).Assembly && (type.Attributes & TypeAttributes.Serializable) != 0)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only constructs the object, while Unity's CreateInstance also sends Awake and
        /// OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
