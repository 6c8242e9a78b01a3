/*
 * Runs the game as a text console. It seeds Unity's Random if asked, sets the save folder,
 * registers the scenes, loads the first scene in build order and steps one frame. It then reads
 * commands line by line until quit, end of input or a quit request. Each line is split into words,
 * keeping double-quoted spans whole, and Run dispatches on the first word to frame stepping, key
 * input, method calls, trigger contacts or inspection. Find searches both loaded objects and the
 * builders' Made list, and Look prints components through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>The engine's part: loads the first scene, then runs typed commands from standard input.</summary>
public static class Program
{
    /// <summary>
    /// DeclaredOnly makes each GetFields or GetProperties call return one type's own members, while
    /// Fields and Properties walk the base types themselves, so no member is listed twice.
    /// </summary>
    const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>`--seed N` makes a run repeatable: Unity's Random is otherwise seeded from the clock.</summary>
    public static void Main(string[] args)
    {
        // Only the exact pair --seed N is read; any other argument list is ignored.
        if (args.Length == 2 && args[0] == "--seed") UnityEngine.Random.InitState(int.Parse(args[1]));
        // The Create option makes the local application data folder if it is missing, and the
        // CyviRa folder under it is created next.
        Engine.DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CyviRa");
        Directory.CreateDirectory(Engine.DataPath);
        Scenes.Register();
        SceneManager.LoadScene(Engine.BuildOrder[0]);
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                // Words are quoted spans or runs of non-space characters, with quotes trimmed, so
                // click Menu "Set Name" 3 gives click, Menu, Set Name and 3. A false result from
                // Run ends the loop, while a thrown exception only prints an error and reading
                // goes on.
                if (!Run(Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray())) break;
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    static bool Run(string[] a)
    {
        if (a.Length == 0) return true;
        // Asking for a missing word throws, so frames alone reports "frames needs 1 argument(s)".
        string Arg(int i) => a.Length > i ? a[i] : throw new ArgumentException($"{a[0]} needs {i} argument(s)");
        switch (a[0])
        {
            case "quit": return false;
            case "frames": Engine.Frames(int.Parse(Arg(1))); break;
            // The invariant culture makes "0.5" parse the same whatever the machine's locale.
            case "seconds": Engine.Seconds(float.Parse(Arg(1), CultureInfo.InvariantCulture)); break;
            case "key": Engine.Press(Key(Arg(1))); break;
            case "hold": Engine.Hold(Key(Arg(1))); break;
            case "release": Engine.Release(Key(Arg(1))); break;
            case "click": Click(Find(Arg(1)), Arg(2), a.Length > 3 ? a[3] : null); break;
            case "touch":
                // Each object receives OnTriggerEnter with the other's first Collider, or null if
                // it has none; DontRequireReceiver lets objects without that handler pass
                // silently.
                GameObject trigger = Find(Arg(1)), other = Find(Arg(2));
                trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                other.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                break;
            case "look":
                // With a name it prints one object in detail; without one it prints every root and
                // its direct children.
                if (a.Length > 1) Look(Find(a[1]));
                else foreach (var root in Roots()) Tree(root.transform, 0);
                break;
            default: Console.WriteLine($"error: unknown command '{a[0]}' (frames, seconds, key, hold, release, click, touch, look, quit)"); break;
        }
        return true;
    }

    /// <summary>
    /// The name is matched ignoring case, so key escape and key Escape both give KeyCode.Escape.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>
    /// FindObjectsOfType sees only active objects, so the parentless objects recorded in Made are
    /// added to reach inactive roots too. The g check drops destroyed ones, and Distinct removes
    /// roots found both ways.
    /// </summary>
    static IEnumerable<GameObject> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject)
            .Concat(Scenes.Made.Where(g => g && g.transform.parent == null)).Distinct();
    }

    /// <summary>
    /// Walks depth-first, parent before children, and includes inactive children because
    /// enumerating a Transform yields all of them.
    /// </summary>
    static IEnumerable<GameObject> All(Transform t)
    {
        yield return t.gameObject;
        foreach (Transform child in t)
            foreach (var g in All(child)) yield return g;
    }

    /// <summary>
    /// When names repeat, the first match in root order and then depth-first order wins.
    /// </summary>
    static GameObject Find(string name)
    {
        return Roots().SelectMany(r => All(r.transform)).FirstOrDefault(g => g.name == name)
               ?? throw new ArgumentException($"no object named '{name}'");
    }

    /// <summary>
    /// Calls the first public instance method named method on the first MonoBehaviour that has one
    /// that fits. With no argument, every parameter must be optional; with one, the method needs at
    /// least one parameter and at most one required. The argument is converted to the first
    /// parameter's type with the invariant culture, and the rest take their defaults. An exception
    /// thrown inside the method is logged, not rethrown, so the command still counts as done.
    /// </summary>
    static void Click(GameObject target, string method, string arg)
    {
        foreach (var c in target.GetComponents<MonoBehaviour>())
        {
            int n = arg == null ? 0 : 1;
            var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= n && x.GetParameters().Count(p => !p.IsOptional) <= n);
            if (m == null) continue;
            var args = m.GetParameters().Select((p, i) => i < n ? Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        throw new ArgumentException($"no public {method}({(arg == null ? "" : "arg")}) on '{target.name}'");
    }

    static void Tree(Transform t, int depth)
    {
        // Indents two spaces per level, marks objects switched off themselves, and shows a child
        // count in brackets only on the second level. Recursion stops there, so deeper objects are
        // only counted.
        Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (depth == 1 && t.childCount > 0 ? $" [{t.childCount}]" : ""));
        if (depth < 1) foreach (Transform child in t) Tree(child, depth + 1);
    }

    static void Look(GameObject g)
    {
        var t = g.transform;
        // "parent inactive" means the object is switched on but an ancestor is off.
        Console.WriteLine($"{g.name} ({(g.activeInHierarchy ? "active" : g.activeSelf ? "parent inactive" : "inactive")}) tag={g.tag} position={t.position} rotation={t.eulerAngles}"
                          + (t.parent ? $" parent={t.parent.name}" : "") + (t.childCount > 0 ? $" children=[{string.Join(", ", t.Cast<Transform>().Select(c => c.name))}]" : ""));
        foreach (var c in g.GetComponents<Component>())
        {
            if (c is Transform) continue;
            // Scripts show the fields they would serialize, while built-in components show their
            // public read-write properties.
            var values = c is MonoBehaviour ? Fields(c, 0) : Properties(c);
            Console.WriteLine($"  {c.GetType().Name}{(c is Behaviour b && !b.enabled ? " (disabled)" : "")}: {string.Join(", ", values)}");
        }
    }

    static IEnumerable<string> Fields(object o, int depth)
    {
        // Walks from the runtime type up to, but not including, MonoBehaviour or object. It keeps
        // fields Unity would serialize: public or marked SerializeField, not NonSerialized, not
        // readonly, and of a type Shown accepts.
        for (var type = o.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            foreach (var f in type.GetFields(Instance))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Shown(f.FieldType))
                    yield return f.Name + "=" + Show(f.GetValue(o), depth);
    }

    static IEnumerable<string> Properties(Component c)
    {
        // Only readable and writable, non-indexed properties with a public getter are listed.
        // mesh, material and materials are skipped because reading them in Unity makes an instance
        // copy.
        for (var type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour); type = type.BaseType)
            foreach (var p in type.GetProperties(Instance))
                if (p.CanRead && p.CanWrite && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0
                    && !new[] { "mesh", "material", "materials" }.Contains(p.Name) && Shown(p.PropertyType))
                    yield return p.Name + "=" + Show(p.GetValue(c), 1);
    }

    /// <summary>
    /// Rejects delegates, multi-dimensional arrays and every generic type except List&lt;T&gt;.
    /// </summary>
    static bool Shown(Type t) => !typeof(Delegate).IsAssignableFrom(t) && !(t.IsArray && t.GetArrayRank() > 1)
                                 && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));

    /// <summary>
    /// Unity objects print by name, and a destroyed one prints as null through Unity's overloaded
    /// truth test. Floats keep up to three decimals, so 0.33333 shows as 0.333 and 2 as 2. Lists
    /// show their first 10 items, then the total, as in "[..., ... (12)]". Other plain objects are
    /// expanded through Fields one level deeper, and past depth 1 they print as {...}.
    /// </summary>
    static string Show(object v, int depth)
    {
        switch (v)
        {
            case null: return "null";
            case UnityEngine.Object o: return o ? o.name : "null";
            case string s: return "\"" + s + "\"";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case UnityEventBase e: return $"event({e.GetPersistentEventCount()})";
            case IList list:
                var items = list.Cast<object>().Take(10).Select(x => Show(x, depth + 1));
                return "[" + string.Join(", ", items) + (list.Count > 10 ? $", ... ({list.Count})" : "") + "]";
        }
        var t = v.GetType();
        // Primitives, enums and UnityEngine values such as Vector3 print through their own string
        // form.
        if (t.IsPrimitive || t.IsEnum || t.Namespace == "UnityEngine") return Convert.ToString(v, CultureInfo.InvariantCulture);
        return depth > 1 ? "{...}" : "{" + string.Join(", ", Fields(v, depth + 1)) + "}";
    }
}
