// Stand-in for Unity's maths types (Vector2, Vector3, ...): only what src/ uses.
using System;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public static float SqrMagnitude(Vector2 a) => a.x * a.x + a.y * a.y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

[Serializable]
public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) { }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    /// <summary>
    /// Any index other than 0 or 1 gives z in this stub, unlike Unity, whose indexer throws
    /// IndexOutOfRangeException outside 0 to 2 and also has a setter.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(Dot(a - b, a - b));
    public void Normalize() { float m = (float)Math.Sqrt(Dot(this, this)); this = m > 1e-5f ? this * (1 / m) : zero; }
    /// <summary>
    /// Dot and Cross are internal here, unlike Unity, where Vector3.Dot and Vector3.Cross are
    /// public.
    /// </summary>
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
}

// Euler angles in degrees, applied Z, then X, then Y, as Unity documents. AngleAxis, FromToRotation, Inverse
// and the products are for the Transform and Camera stand-ins (rotation, up, forward, RotateAround).
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        axis.Normalize();
        float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }
    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        from.Normalize(); to.Normalize();
        float d = Vector3.Dot(from, to);
        if (d < -0.999999f)
        {
            Vector3 axis = Vector3.Cross(new Vector3(1, 0, 0), from);
            if (Vector3.Dot(axis, axis) < 1e-6f) axis = Vector3.Cross(Vector3.up, from);
            return AngleAxis(180, axis);
        }
        Vector3 c = Vector3.Cross(from, to);
        var q = new Quaternion(c.x, c.y, c.z, 1 + d);
        float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    public Vector3 eulerAngles
    {
        get
        {
            double r02 = 2.0 * (x * z + y * w), r12 = 2.0 * (y * z - x * w), r22 = 1 - 2.0 * (x * x + y * y);
            double r10 = 2.0 * (x * y + z * w), r11 = 1 - 2.0 * (x * x + z * z), r00 = 1 - 2.0 * (y * y + z * z), r20 = 2.0 * (x * z - y * w);
            double cx = Math.Sqrt(r10 * r10 + r11 * r11), ex = Math.Atan2(-r12, cx), ey, ez;
            if (cx > 1e-4) { ey = Math.Atan2(r02, r22); ez = Math.Atan2(r10, r11); }
            else { ey = Math.Atan2(-r20, r00); ez = 0; }
            return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
        }
    }
    static float Deg360(double rad) { float d = (float)(rad * 180 / Math.PI % 360); if (d < 0) d += 360; return d >= 360 ? 0 : d + 0f; }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        Vector3 t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}

[Serializable]
public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
    public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
}

[Serializable]
public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Bounds
{
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size => extents * 2;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public void Encapsulate(Vector3 p) { Vector3 lo = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z)), hi = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z)); center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f; }
    public bool Contains(Vector3 p) =>
        p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; direction.Normalize(); this.direction = direction; }
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    /// <summary>
    /// Deg2Rad and Rad2Deg are internal here, unlike Unity, where they are public.
    /// </summary>
    internal const float Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0, 1);
}

public static class Random
{
    static readonly System.Random rng = new System.Random();
    // Both ends included.
    public static float value => (float)(rng.Next(0x1000001) / (double)0x1000000);
    public static float Range(float min, float max) => min + (max - min) * value;
    // max excluded; min when max equals min; with min above max, Unity answers from (max, min].
    public static int Range(int min, int max) => min < max ? min + rng.Next(max - min) : min > max ? max + 1 + rng.Next(min - max) : min;
}
