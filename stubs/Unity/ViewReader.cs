// Reads a view file (Resources/<path>.txt), the plain text form the prefabs take here, into a prototype
// GameObject for Resources.Load. Not a Unity format. One line an object:
//     <path> [: <Component> field=value ... | <Component> ...]
// "." is the root (named after the file), other paths lie under it, a parent before its children, in
// sibling order. Every object has a RectTransform. Values: numbers, true/false, "strings" (no escapes),
// enum member names, @path or @"path with spaces" (an object of this view as the field's type), blank
// (an art placeholder); fields are public ones. A UnityEvent field takes "Type.Method[ arg]": the script
// of that Type on the object or its parents, else anywhere in the view. "GameObject active=false" starts
// the object inactive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    static class ViewReader
    {
        internal static GameObject Read(string file, string rootName)
        {
            var objects = new Dictionary<string, GameObject>();
            var fields = new List<Action>();          // set once every object and component exists
            string[] lines = File.ReadAllLines(file);
            GameObject.loadingAsset = true;
            try
            {
                for (int n = 0; n < lines.Length; n++)
                {
                    string line = lines[n].Trim(), where = file + ":" + (n + 1) + ": ";
                    if (line == "" || line[0] == '#') continue;
                    try { ReadLine(line, rootName, objects, fields, where); }
                    catch (Exception e) { throw new FormatException(where + e.Message, e); }
                }
            }
            finally { GameObject.loadingAsset = false; }
            foreach (Action set in fields) set();
            return objects["."];
        }

        static void ReadLine(string line, string rootName, Dictionary<string, GameObject> objects, List<Action> fields, string where)
        {
            int colon = line.IndexOf(" : ");
            string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
            int slash = path.LastIndexOf('/');
            var go = new GameObject(path == "." ? rootName : path.Substring(slash + 1), typeof(RectTransform));
            if (path != ".") go.transform.SetParent(objects[slash < 0 ? "." : path.Substring(0, slash)].transform, false);
            objects[path] = go;
            if (colon < 0) return;
            object target = null;
            foreach (string token in Split(line.Substring(colon + 3)))
            {
                int eq = token.IndexOf('=');
                if (token == "|") continue;
                if (eq < 0) { target = Component(go, token); continue; }
                object t = target;
                string name = token.Substring(0, eq), value = token.Substring(eq + 1);
                fields.Add(() =>
                {
                    try { Set(t, name, value, go, objects); }
                    catch (Exception e) { throw new FormatException(where + name + "=" + value + ": " + e.Message, e); }
                });
            }
        }

        static object Component(GameObject go, string typeName)
        {
            if (typeName == "GameObject") return go;
            Type t = FindType(typeName);
            return typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
        }

        static Type FindType(string name)
        {
            Assembly game = null;
            try { game = Assembly.Load("Game"); } catch (Exception) { }
            Assembly unity = typeof(Object).Assembly;
            return game?.GetType(name) ?? unity.GetType("UnityEngine." + name) ?? unity.GetType("UnityEngine.UI." + name)
                ?? throw new FormatException("no type " + name);
        }

        static void Set(object target, string name, string value, GameObject go, Dictionary<string, GameObject> objects)
        {
            if (target is GameObject g && name == "active") { g.activeSelfField = bool.Parse(value); return; }
            FieldInfo f = target.GetType().GetField(name) ?? throw new FormatException("no field " + name + " in " + target.GetType().Name);
            if (f.GetValue(target) is UnityEvent e) { Wire(e, Unquote(value), go, objects["."]); return; }
            f.SetValue(target, Value(value, f.FieldType, objects));
        }

        static void Wire(UnityEvent e, string call, GameObject go, GameObject root)
        {
            int space = call.IndexOf(' '), dot = call.LastIndexOf('.', space < 0 ? call.Length - 1 : space);
            Type type = FindType(call.Substring(0, dot));
            string method = space < 0 ? call.Substring(dot + 1) : call.Substring(dot + 1, space - dot - 1);
            Component target = null;
            for (Transform t = go.transform; t != null && target == null; t = t.parentT) target = t.gameObject.GetComponent(type);
            target = target ?? root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType)
                ?? throw new FormatException("no " + type.Name + " in the view");
            UnityEvent.FindMethod(type, method, space >= 0);
            e.calls.Add((target, method, space < 0 ? null : call.Substring(space + 1)));
        }

        static object Value(string v, Type type, Dictionary<string, GameObject> objects)
        {
            if (v.StartsWith("\"")) return Unquote(v);
            if (v.StartsWith("@"))
            {
                GameObject g = objects[Unquote(v.Substring(1))];
                if (type == typeof(GameObject)) return g;
                return typeof(Transform).IsAssignableFrom(type) ? g.transform : g.GetComponent(type) ?? throw new FormatException("no " + type.Name + " on " + v);
            }
            if (v == "blank") return Activator.CreateInstance(type, true);
            if (type.IsEnum) return Enum.Parse(type, v);
            return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }

        static string Unquote(string v)
        {
            return v.StartsWith("\"") ? v.Substring(1, v.Length - 2) : v;
        }

        // Splits at spaces outside quotes.
        static List<string> Split(string s)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in s)
            {
                if (c == ' ' && !quoted) { if (sb.Length > 0) parts.Add(sb.ToString()); sb.Clear(); continue; }
                if (c == '"') quoted = !quoted;
                sb.Append(c);
            }
            if (sb.Length > 0) parts.Add(sb.ToString());
            return parts;
        }
    }
}
