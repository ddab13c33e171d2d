// A stand-in for the Unity engine: the scene and its frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine {
    public static readonly List<GameObject> scene = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
    internal static readonly List<(GameObject go, float at)> destroys = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Frame() {
        if (SceneManager.pending is int index)
        {
            SceneManager.pending = null;
            (SceneManager.active, var build) = SceneManager.scenes[index];
            scene.Clear();
            routines.Clear();
            destroys.Clear();
            started.Clear();
            touching.Clear();
            Add(build().SelectMany(Tree).ToList());
        }
        List<MonoBehaviour> fresh;
        while ((fresh = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(started.Add).ToList()).Count > 0)
        {
            fresh.ForEach(b => Invoke(b, "Start"));
        }
        Step();
        // Update reaches disabled behaviours too, unlike Unity, which skips Update on a behaviour
        // whose enabled is false.
        Live().ForEach(g => Send(g, "Update"));
        foreach (var r in routines.Where(r => Time.time >= r.at).ToList())
        {
            routines.Remove(r);
            Run(r.owner, r.routine);
        }
        Live().ForEach(g => Send(g, "OnDrawGizmos"));
        foreach (var d in destroys.Where(d => Time.time >= d.at).ToList())
        {
            destroys.Remove(d);
            d.go.transform.parent = null;
            scene.RemoveAll(Tree(d.go).ToHashSet().Contains);
        }
        Time.frameCount++;
    }

    static void Add(List<GameObject> objects) {
        scene.AddRange(objects);
        // Awake goes to inactive objects too, unlike Unity, which waits until an object becomes
        // active.
        objects.ForEach(g => Send(g, "Awake"));
    }

    static IEnumerable<GameObject> Tree(GameObject go) => go.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(go);

    internal static List<GameObject> Live() => scene.Where(g => g.activeInHierarchy).ToList();

    internal static List<Collider> Colliders() => Live().SelectMany(g => g.components.OfType<Collider>()).ToList();

    static void Step() {
        foreach (Rigidbody body in Live().SelectMany(g => g.components.OfType<Rigidbody>()))
        {
            body.transform.position += body.velocity * Time.deltaTime;
        }
        List<Collider> colliders = Colliders();
        colliders.ForEach(c => c.synced = c.transform.position);
        HashSet<(Collider, Collider)> now = new();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                // Every collider is a sphere of its radius around its position, and no Rigidbody
                // is needed. Unity uses each collider's real shape and needs a Rigidbody on one
                // side for contact messages.
                if (a.gameObject != b.gameObject && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                {
                    now.Add((a, b));
                }
            }
        }
        foreach (var (a, b) in now)
        {
            bool was = touching.Contains((a, b));
            if (a.isTrigger || b.isTrigger)
            {
                Send(a.gameObject, was ? "OnTriggerStay" : "OnTriggerEnter", b);
                Send(b.gameObject, was ? "OnTriggerStay" : "OnTriggerEnter", a);
            }
            else if (!was)
            {
                // Solid contacts get only OnCollisionEnter here, while Unity also sends
                // OnCollisionStay and OnCollisionExit.
                Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
            }
        }
        foreach (var (a, b) in touching.Except(now).Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
        {
            Send(a.gameObject, "OnTriggerExit", b);
            Send(b.gameObject, "OnTriggerExit", a);
        }
        touching = now;
    }

    internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
        var copies = new Dictionary<Object, Object>();
        GameObject copy = Clone(original, copies);
        foreach (Component c in copies.Values.OfType<Component>())
        {
            foreach (FieldInfo f in Fields(c))
            {
                if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mine))
                {
                    f.SetValue(c, mine);
                }
            }
        }
        copy.name += "(Clone)";
        copy.transform.parent = parent;
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Add(Tree(copy).ToList());
        return copy;
    }

    static GameObject Clone(GameObject original, Dictionary<Object, Object> copies) {
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        foreach (Component c in original.components.Skip(1))
        {
            Component mine = copy.AddComponent(c.GetType());
            foreach (FieldInfo f in Fields(c))
            {
                f.SetValue(mine, f.GetValue(c));
            }
            copies[c] = mine;
        }
        foreach (Transform child in original.transform.children)
        {
            Clone(child.gameObject, copies).transform.parent = copy.transform;
        }
        return copy;
    }

    static FieldInfo[] Fields(Component c) => c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

    internal static void Run(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    internal static MethodInfo Method(MonoBehaviour b, string name) =>
        b.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

    static void Invoke(MonoBehaviour b, string message, object arg = null) {
        MethodInfo m = Method(b, message);
        m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
    }

    static void Send(GameObject go, string message, object arg = null) {
        go.components.OfType<MonoBehaviour>().ToList().ForEach(b => Invoke(b, message, arg));
    }
}
