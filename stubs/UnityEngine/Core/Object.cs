// Stand-in for Unity (UnityEngine): Object, the base of engine objects (fake null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set
            {
                if (this is Component c) c.gameObject._name = value;
                else _name = value;
            }
        }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).persistent = true;

        /// <summary>
        /// Only components are searched, so asking for GameObject finds nothing here; Unity's
        /// searches also return active GameObjects.
        /// </summary>
        internal static IEnumerable<Component> ActiveComponents() =>
            Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components);

        public static T FindObjectOfType<T>() where T : Object => ActiveComponents().OfType<T>().FirstOrDefault();

        public static Object FindObjectOfType(Type type) => ActiveComponents().FirstOrDefault(type.IsInstanceOfType);

        public static T[] FindObjectsOfType<T>() where T : Object => ActiveComponents().OfType<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = ActiveComponents().Where(type.IsInstanceOfType).ToArray();
            var array = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return array;
        }
    }
}
