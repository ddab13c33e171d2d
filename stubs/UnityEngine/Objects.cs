// A stand-in for the Unity engine: objects, components, transforms and physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object {
    public string name;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
        (T)(Object)Engine.Instantiate(original as GameObject, position, rotation, parent);

    /// <summary>
    /// The cast means that destroying a component throws here, while Unity removes just that
    /// component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Time.time + t));
}

public class GameObject : Object {
    public string tag = "Untagged";
    public int layer;
    internal bool activeSelf = true;
    internal readonly List<Component> components = new();

    public GameObject(string name) {
        this.name = name;
        AddComponent<Transform>();
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type) {
        var component = (Component)Activator.CreateInstance(type);
        component.owner = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value) => activeSelf = value;

    public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

    public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.CompareTag(tag));
}

public class Component : Object {
    internal GameObject owner;

    public GameObject gameObject => owner;
    public Transform transform => owner.transform;
    public string tag => owner.tag;

    public bool CompareTag(string tag) => owner.CompareTag(tag);

    public T GetComponent<T>() => owner.GetComponent<T>();
}

public class Transform : Component {
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    internal readonly List<Transform> children = new();
    Transform parentTransform;

    public Vector3 position {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;
    public int childCount => children.Count;

    public Transform parent {
        get => parentTransform;
        set {
            parentTransform?.children.Remove(this);
            // The local position is kept, so the world position moves with the new parent. In
            // Unity, assigning parent keeps the world position instead.
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Transform GetChild(int index) => children[index];
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    public void StartCoroutine(string methodName) {
        Engine.Run(this, (System.Collections.IEnumerator)Engine.Method(this, methodName).Invoke(this, null));
    }
}

public class WaitForSeconds(float seconds) {
    internal readonly float seconds = seconds;
}

public class Light : Behaviour {
    public Color color = Color.white;
}

public class Camera : Behaviour { }

public class ParticleSystem : Component {
    public bool isPlaying;

    public void Play() => isPlaying = true;
}

public class Collider : Component {
    public bool isTrigger;
    public float radius = 0.5f;
    internal Vector3? synced;
}

public class CharacterController : Collider {
    public void Move(Vector3 motion) {
        Vector3 p = transform.position + motion;
        // Only clamps height at 0 and passes through other colliders, unlike Unity's Move, which
        // colliders in the way stop.
        p.y = Math.Max(p.y, 0);
        transform.position = p;
    }
}

public class Rigidbody : Component {
    /// <summary>
    /// There is no gravity, so a body moves only by its velocity, unlike Unity, where a Rigidbody
    /// falls by default.
    /// </summary>
    public Vector3 velocity;
}

public class Collision(GameObject other) {
    public GameObject gameObject => other;
}

public static class Physics {
    public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
        Engine.Colliders().Any(c => c.synced is Vector3 p && (layerMask & 1 << c.gameObject.layer) != 0 && Outside(Quaternion.Inverse(orientation) * (p - center), halfExtents) <= c.radius);

    static float Outside(Vector3 d, Vector3 h) => new Vector3(d.x - Math.Clamp(d.x, -h.x, h.x), d.y - Math.Clamp(d.y, -h.y, h.y), d.z - Math.Clamp(d.z, -h.z, h.z)).magnitude;
}
