// The engine stand-in's part of Unity's serializer: which fields are serialized, the empty values a
// scene gives them, copies for Instantiate, and data assets read from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a type Unity can store.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (serialized.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(Engine.AnyInstance | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return serialized[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                   && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanStore(f.FieldType);
        }

        static bool CanStore(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanStore(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanStore(t.GetGenericArguments()[0]);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            return t.IsSerializable && (t.IsValueType || t.GetConstructor(Engine.AnyInstance, null, Type.EmptyTypes, null) != null);
        }

        static bool IsPlainClass(Type t)
        {
            return !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
                   && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        /// <summary>Null serialized strings, arrays, lists, events and [Serializable] objects get the
        /// empty values Unity's scene data gives them.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var value = f.GetValue(target);
                var t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (typeof(Object).IsAssignableFrom(t)) continue;
                    else value = Activator.CreateInstance(t, true);
                    f.SetValue(target, value);
                }
                if (IsPlainClass(t) && !typeof(UnityEventBase).IsAssignableFrom(t)) FillDefaults(value, depth + 1);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Component && !(from is MonoBehaviour))
            {
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(Engine.AnyInstance | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Copy(f.GetValue(from), map, 0));
                return;
            }
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return array;
                case UnityEventBase e:
                    var ev = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
                    ev.listeners.AddRange(e.listeners);
                    return ev;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Copy(item, map, depth));
                return list;
            }
            if (!type.IsSerializable || depth > 7) return value;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type)) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            return copy;
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in a.GetTypes())
                    if (t.FullName == name || t.Name == name) return t;
            return null;
        }

        /// <summary>A data asset: created, its serialized fields filled from the JSON, then enabled.</summary>
        internal static Object ReadAsset(Type type, JsonElement json, string name)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            FillDefaults(asset);
            Fill(asset, json);
            if (asset is ScriptableObject so) Engine.Enable(so);
            return asset;
        }

        static void Fill(object target, JsonElement json)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = null;
                // The field is looked up by name among all instance fields, whether serialized or
                // not, so the JSON can set private, [NonSerialized] or readonly fields; Unity's
                // asset loading never fills such fields.
                for (var t = target.GetType(); t != null && f == null; t = t.BaseType)
                    f = t.GetField(p.Name, Engine.AnyInstance | BindingFlags.DeclaredOnly);
                if (f == null) throw new MissingFieldException(target.GetType().Name, p.Name);
                f.SetValue(target, Read(f.FieldType, p.Value, f.GetValue(target)));
            }
        }

        static object Read(Type t, JsonElement e, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString(), t);
                var type = e.TryGetProperty("$type", out var n) ? FindType(n.GetString()) : t;
                return ReadAsset(type, e, "");
            }
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(t.GetElementType(), x, null)).ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) list.Add(Read(t.GetGenericArguments()[0], x, null));
                return list;
            }
            if (t == typeof(AnimationCurve))
                return new AnimationCurve(e.EnumerateArray().Select(k => new Keyframe(k[0].GetSingle(), k[1].GetSingle())).ToArray());
            var value = existing ?? Activator.CreateInstance(t, true);
            Fill(value, e);
            return value;
        }
    }
}
