// Stand-in for Unity's value types and small static services: Vector3, Quaternion (turns about z
// only, as the scripts need), Color, Time, Input, Random, Debug and WaitForSeconds.
using System;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        /// <summary>Lands exactly on the target once it is within one step.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 towards = target - current;
            float distance = towards.magnitude;
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + towards.x * step, current.y + towards.y * step, current.z + towards.z * step);
        }
    }

    /// <summary>Holds the one angle about z, in degrees.</summary>
    public struct Quaternion
    {
        float angle;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z % 360 };
        public static Quaternion Inverse(Quaternion rotation) => Euler(0, 0, -rotation.angle);
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.angle + b.angle);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            double radians = rotation.angle * Math.PI / 180;
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            return new Vector3((float)(point.x * cos - point.y * sin), (float)(point.x * sin + point.y * cos), point.z);
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>The frame's delta time times timeScale.</summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>True through the one frame after the host presses.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        /// <summary>Lies between the two, also when the first is the larger.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        /// <summary>Resumes once that much scaled time has passed.</summary>
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
