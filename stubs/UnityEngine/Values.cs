// A stand-in for the Unity engine, written for this game: the values, Time, Input, Random and Debug that the scripts call.
using System;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public static Vector2 up => new(0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : default;

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;

        // the angle in degrees from one direction to the other, counterclockwise positive
        public static float SignedAngle(Vector2 from, Vector2 to) =>
            MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180f / MathF.PI;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public record struct Vector3Int(int x, int y, int z);

    // nothing turns in this 2D game, so a rotation holds nothing and is always the identity
    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
    }

    public static class Random
    {
        // max excluded
        public static int Range(int minInclusive, int maxExclusive) => Engine.random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }

    public enum KeyCode { Space, R, Alpha1, Alpha2 }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time => Engine.frame * Engine.Step;
        /// <summary>
        /// Always the fixed Step here; Unity's deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
        public static float fixedDeltaTime => Engine.Step;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
        /// <summary>
        /// Returns the value as it was set, even outside -1 to 1, as the tests do with -3; Unity's
        /// keyboard and joystick axes stay within that range.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
    }
}
