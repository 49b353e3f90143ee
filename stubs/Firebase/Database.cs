// Stand-in for the Firebase Realtime Database (Firebase.Database): the server is replaced by a small
// in-memory JSON tree. Not the maker's code.
// A node is a Dictionary<string, object>, a leaf a long, double, string or bool. Writing null (or a
// node with nothing in it) removes the path, and a node left with no children goes too, as on the
// server. Snapshots are copies, their children in key order, or in the query's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        // A setting for tests: when set, reads fail with this error, as when the server is out of reach.
        public static string ReadError;

        object root;

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, new string[0]); }
        }

        internal static string[] Split(string path)
        {
            return path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        // The value at keys under node, null where there is none.
        internal static object Walk(object node, string[] keys)
        {
            foreach (string key in keys)
            {
                Dictionary<string, object> dict = node as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }

        internal object Get(string[] keys)
        {
            return Copy(Walk(root, keys));
        }

        internal void Set(string[] keys, object value)
        {
            root = Put(root, keys, 0, Normalize(value));
        }

        // Puts value at keys[i..] under node and gives the node back, or null once it is empty.
        static object Put(object node, string[] keys, int i, object value)
        {
            if (i == keys.Length)
            {
                return value;
            }
            Dictionary<string, object> dict = node as Dictionary<string, object>;
            if (dict == null)
            {
                if (value == null)
                {
                    return node;
                }
                dict = new Dictionary<string, object>();
            }
            object child;
            dict.TryGetValue(keys[i], out child);
            child = Put(child, keys, i + 1, value);
            if (child == null)
            {
                dict.Remove(keys[i]);
            }
            else
            {
                dict[keys[i]] = child;
            }
            return dict.Count == 0 ? null : dict;
        }

        // A written value in the tree's form: whole numbers long, other numbers double.
        static object Normalize(object value)
        {
            switch (value)
            {
                case null:
                case string _:
                case bool _:
                    return value;
                case float _:
                case double _:
                    return Convert.ToDouble(value);
                case IDictionary dict:
                    Dictionary<string, object> node = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dict)
                    {
                        object child = Normalize(entry.Value);
                        if (child != null)
                        {
                            node[entry.Key.ToString()] = child;
                        }
                    }
                    return node.Count == 0 ? null : node;
                default:
                    return Convert.ToInt64(value);
            }
        }

        static object Copy(object value)
        {
            Dictionary<string, object> dict = value as Dictionary<string, object>;
            if (dict == null)
            {
                return value;
            }
            return dict.OrderBy(c => c.Key, StringComparer.Ordinal).ToDictionary(c => c.Key, c => Copy(c.Value));
        }
    }

    public class Query
    {
        internal FirebaseDatabase db;
        internal string[] path;
        bool byValue;
        double? start, end;
        int first, last;

        public Query OrderByValue()
        {
            return With(q => q.byValue = true);
        }

        public Query StartAt(double value)
        {
            return With(q => q.start = value);
        }

        public Query EndAt(double value)
        {
            return With(q => q.end = value);
        }

        public Query LimitToFirst(int limit)
        {
            return With(q => q.first = limit);
        }

        public Query LimitToLast(int limit)
        {
            return With(q => q.last = limit);
        }

        Query With(Action<Query> change)
        {
            Query query = (Query)MemberwiseClone();
            change(query);
            return query;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            if (FirebaseDatabase.ReadError != null)
            {
                return Task.FromException<DataSnapshot>(new Exception(FirebaseDatabase.ReadError));
            }
            object value = db.Get(path);
            Dictionary<string, object> node = value as Dictionary<string, object>;
            if (node != null && (byValue || start != null || end != null || first > 0 || last > 0))
            {
                IEnumerable<KeyValuePair<string, object>> children = node;
                // Only numbers are ordered: the queried children are scores.
                if (byValue)
                {
                    children = children.OrderBy(c => Convert.ToDouble(c.Value));
                }
                children = children.Where(c => (start == null || Convert.ToDouble(c.Value) >= start) && (end == null || Convert.ToDouble(c.Value) <= end));
                if (first > 0)
                {
                    children = children.Take(first);
                }
                if (last > 0)
                {
                    children = children.TakeLast(last);
                }
                node = children.ToDictionary(c => c.Key, c => c.Value);
                value = node.Count == 0 ? null : node;
            }
            return Task.FromResult(new DataSnapshot(path.LastOrDefault(), value));
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase db, string[] path)
        {
            this.db = db;
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(db, path.Concat(FirebaseDatabase.Split(pathString)).ToArray());
        }

        // Each key is a path under this reference; its value replaces what is there, null removes it.
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            foreach (KeyValuePair<string, object> pair in update)
            {
                db.Set(path.Concat(FirebaseDatabase.Split(pair.Key)).ToArray(), pair.Value);
            }
            return Task.CompletedTask;
        }

        public Task RemoveValueAsync()
        {
            db.Set(path, null);
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        // null where there is nothing, a Dictionary<string, object> for a node.
        public object Value { get; }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                Dictionary<string, object> node = Value as Dictionary<string, object> ?? new Dictionary<string, object>();
                return node.Select(c => new DataSnapshot(c.Key, c.Value)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] keys = FirebaseDatabase.Split(path);
            return new DataSnapshot(keys.LastOrDefault(), FirebaseDatabase.Walk(Value, keys));
        }
    }
}
