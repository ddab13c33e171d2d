// A stand-in for the Unity engine: its math, time, input, log and inspector attributes.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3(float x, float y, float z) {
    public float x = x, y = y, z = z;

    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 v => new N.Vector3(x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => v.Length();
    public Vector3 normalized => magnitude < 1e-5f ? zero : this * (1 / magnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.v + b.v);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.v - b.v);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.v * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 b && this == b;
    public override int GetHashCode() => v.GetHashCode();
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.v, b.v, t));

    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
        float from = current.magnitude, to = target.magnitude;
        N.Vector3 b = to < 1e-5f ? current.normalized.v : target.normalized.v, a = from < 1e-5f ? b : current.normalized.v, cross = N.Vector3.Cross(a, b);
        N.Vector3 axis = cross.Length() < 1e-6f ? N.Vector3.UnitY : N.Vector3.Normalize(cross);
        float angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(a, b), -1, 1));
        N.Vector3 direction = N.Vector3.Transform(a, N.Quaternion.CreateFromAxisAngle(axis, Math.Min(maxRadiansDelta, angle)));
        return new Vector3(direction * (from + Math.Clamp(to - from, -maxMagnitudeDelta, maxMagnitudeDelta)));
    }
}

public struct Quaternion {
    internal N.Quaternion q;

    internal Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

    public static Quaternion LookRotation(Vector3 forward) {
        Vector3 f = forward.normalized;
        return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(f.x, f.z), -MathF.Asin(f.y), 0));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, t));

    internal static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion r, Vector3 p) => new Vector3(N.Vector3.Transform(p.v, r.q));
}

public struct Color(float r, float g, float b, float a) {
    public float r = r, g = g, b = b, a = a;

    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);
}

public static class Mathf {
    public const float Deg2Rad = MathF.PI / 180;

    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random {
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time {
    internal static int frameCount;

    /// <summary>
    /// Each frame is a fixed 0.02 s and time just counts frames, unlike Unity, where deltaTime
    /// follows the real frame rate.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float time => frameCount * deltaTime;
}

/// <summary>
/// Only the three keys the host can hold exist here; Unity's KeyCode covers the whole keyboard.
/// </summary>
public enum KeyCode { A, D, W }

public static class Input {
    public static readonly HashSet<KeyCode> held = new();

    /// <summary>
    /// Reads the set that the host fills, where Unity reads the real keyboard.
    /// </summary>
    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

public class HideInInspector : Attribute { }
