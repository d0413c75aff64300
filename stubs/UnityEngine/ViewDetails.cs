// Stands in for the Unity engine: the inside of a views.txt prefab, as the prefab's author set it in
// the editor. A line "Prefab/Path > child/path = Item, Item" finds or makes that child ("." is the
// prefab root) and applies each Item: a component class to add; "Class.member=value" to set an
// inspector value on that component (added when missing), where value is text, a number, a vector
// ("x y z"), an enum name, for an object reference a child path from the prefab root ("." = the root),
// for an object array a length or child paths split by '|'; or
// "inactive" for an object that starts inactive. Then every unset object field of every component
// in the prefab gets the descendant named as the field (or else a new blank child of that name),
// and every empty slot of an object array field the same way, named field + index. Fields that
// point at a game script take only a descendant of that name that carries it (a blank copy would run it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class ViewDetails
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Apply(GameObject prefab, string path, Dictionary<string, string[]> views)
        {
            foreach (var line in views.Where(v => v.Key.StartsWith(path + " >", StringComparison.OrdinalIgnoreCase)))
            {
                var go = Child(prefab, line.Key.Substring(path.Length + 2).Trim());
                foreach (var item in line.Value)
                {
                    if (item == "inactive") { go.SetActive(false); continue; }
                    int dot = item.IndexOf('.'), eq = item.IndexOf('=');
                    bool assign = dot > 0 && eq > dot;
                    var type = EngineLoop.FindType(assign ? item.Substring(0, dot) : item);
                    if (type == null) { Debug.LogWarning("views.txt: no component class in " + item); continue; }
                    var c = go.GetComponent(type) ?? go.AddComponent(type);
                    if (assign) Set(prefab, c, item.Substring(dot + 1, eq - dot - 1).Trim(), item.Substring(eq + 1).Trim());
                }
            }
            foreach (var c in prefab.GetComponentsInChildren<Component>(true).ToArray()) Fill(c);
        }

        internal static bool Fillable(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            return t == typeof(GameObject) || (t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour))
                || t.Name.StartsWith("UI") || t.Name.StartsWith("Tween");
        }

        static GameObject Child(GameObject root, string path)
        {
            var go = root;
            foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (name == ".") continue;
                var t = go.transform.children.FirstOrDefault(x => x.gameObject.name == name);
                if (t == null) { var g = new GameObject(name); g.transform.SetParent(go.transform, false); t = g.transform; }
                go = t.gameObject;
            }
            return go;
        }

        static void Set(GameObject prefab, Component c, string member, string value)
        {
            var f = c.GetType().GetField(member, Members);
            var p = f == null ? c.GetType().GetProperty(member, Members) : null;
            var type = f != null ? f.FieldType : p.PropertyType;
            object v = type == typeof(string) ? value
                : type.IsArray ? Slots(prefab, type.GetElementType(), value)
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type, Slots(prefab, type.GetGenericArguments()[0], value))
                : type.IsEnum ? Enum.Parse(type, value)
                : type == typeof(GameObject) ? Child(prefab, value)
                : typeof(Component).IsAssignableFrom(type) ? (object)Child(prefab, value).GetComponent(type)
                : type == typeof(Vector4) || type == typeof(Vector3) || type == typeof(Vector2) ? Activator.CreateInstance(type, value.Split(' ').Select(x => (object)float.Parse(x, CultureInfo.InvariantCulture)).ToArray())
                : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
        }

        // An object array: a length (its empty slots are then filled as field + index), or its child paths split by '|'.
        static Array Slots(GameObject prefab, Type et, string value)
        {
            int n;
            var paths = int.TryParse(value, out n) ? new string[n] : value.Split('|');
            var arr = Array.CreateInstance(et, paths.Length);
            for (int i = 0; i < paths.Length && paths[i] != null; i++)
                arr.SetValue(et == typeof(GameObject) ? Child(prefab, paths[i]) : (object)(Child(prefab, paths[i]).GetComponent(et) ?? Child(prefab, paths[i]).AddComponent(et)), i);
            return arr;
        }

        // The unset object fields (and empty array slots) of one component, as the field-filling of
        // Resources does for the prefab root, but looking first for a descendant of that name.
        static void Fill(Component c)
        {
            if (c is Transform) return;
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(Cloner.Serialized))
                {
                    var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) continue;
                    bool make = Fillable(et);   // a game script is only taken from a descendant that carries it
                    if (make && et.IsAbstract) et = et.Assembly.GetTypes().Where(x => !x.IsAbstract && et.IsAssignableFrom(x)).OrderBy(x => x.Name).FirstOrDefault();
                    if (et == null) continue;
                    if (!f.FieldType.IsArray) { if (!(f.GetValue(c) is Object o && o)) f.SetValue(c, Slot(c.gameObject, f.Name, et, make)); continue; }
                    var arr = f.GetValue(c) as Array;   // an unset serialized array is an empty one, as in the editor
                    if (arr == null) f.SetValue(c, arr = Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    for (int i = 0; arr != null && i < arr.Length; i++)
                        if (!(arr.GetValue(i) is Object e && e)) arr.SetValue(Slot(c.gameObject, f.Name + i, et, make), i);
                }
        }

        static object Slot(GameObject owner, string name, Type type, bool make)
        {
            var go = owner.GetComponentsInChildren<Transform>(true).Select(x => x.gameObject).FirstOrDefault(g => g != owner && g.name == name);
            if (go == null && !make) return null;
            if (go == null) { go = new GameObject(name); go.transform.SetParent(owner.transform, false); }
            return type == typeof(GameObject) ? go : (object)(go.GetComponent(type) ?? (make ? go.AddComponent(type) : null));
        }
    }
}
