/*
 * Stateless math and text helpers: a serializable min/max pair, a side-of-direction sign test,
 * integer and float range checks, tangent points from a point to a circle, projection onto a line,
 * and random letter strings.
 */
using UnityEngine;
using System.Text;
using System;

namespace Others
{
    public class Utilities
    {
        [System.Serializable]
        public struct Range
        {
            public float min;
            public float max;
        }

        /// <summary>
        /// Returns the sign of cross(fwd, targetDir)·up; e.g. fwd (0,0,1), targetDir (1,0,0) and up
        /// (0,1,0) give cross (0,1,0) and dot 1, so 1. Parallel directions give 0.
        /// </summary>
        public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            Vector3 cross = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(cross, up);
            if (dir > 0.0f)
            {
                return 1.0f;
            }
            else if (dir < 0.0f)
            {
                return -1.0f;
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Strict bounds: (3, 1, 5) is true, while a value of 1 or 5 is false.
        /// </summary>
        public static bool InBetweenExclusive(int value, int min, int max)
        {
            if (value > min && value < max)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both ends excluded: (5.0, 1.0, 5.0) gives false.
        /// </summary>
        public static bool InBetweenExclusive(float value, float min, float max)
        {
            if (value > min && value < max)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both ends included: (1, 1, 5) gives true.
        /// </summary>
        public static bool InBetweenInclusive(int value, int min, int max)
        {
            if (value >= min && value <= max)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ends included, so a value exactly equal to min or max counts as inside.
        /// </summary>
        public static bool InBetweenInclusive(float value, float min, float max)
        {
            if (value >= min && value <= max)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Distance uses all three axes, but only x and z of T1 and T2 are written, so their y
        /// keeps the caller's value. E.g. C at the origin, R 1, P (2,0,0): sqrDistPC 4, teta √3, T1
        /// gets x 0.5, z 0.866 and T2 gets x 0.5, z -0.866. When P is on or inside the circle it
        /// returns false and leaves T1 and T2 untouched.
        /// </summary>
        public static bool GetTangentPoints(Vector3 C, float R, Vector3 P, ref Vector3 T1, ref Vector3 T2)
        {
            Vector3 PmC = P - C;
            float sqrDistPC = PmC.sqrMagnitude;
            float RsqR = R * R;
            if (sqrDistPC <= RsqR)
                return false;  // P is in the disk

            float invDistPC = 1.0f / sqrDistPC;
            float teta = Mathf.Sqrt(Mathf.Abs(sqrDistPC - RsqR));

            T1.x = C.x + R * (R * PmC.x - PmC.z * teta) * invDistPC;
            T1.z = C.z + R * (R * PmC.z + PmC.x * teta) * invDistPC;

            T2.x = C.x + R * (R * PmC.x + PmC.z * teta) * invDistPC;
            T2.z = C.z + R * (R * PmC.z - PmC.x * teta) * invDistPC;

            return true;
        }

        /// <summary>
        /// Projects point onto the line from→target. Vector3.Angle returns degrees, so Deg2Rad
        /// converts them to radians. The result may lie past target or behind from.
        /// </summary>
        public static Vector3 OrthPoint(Vector3 from, Vector3 target, Vector3 point)
        {
            // E.g. from at the origin, target (10,0,0), point (3,0,4): distance 5, angle about
            // 53.13°, cos 0.6, result (3,0,0). If target equals from, the normalized direction is
            // zero and from is returned.
            return from + (target - from).normalized * (Vector3.Distance(from, point) * Mathf.Cos(Mathf.Deg2Rad * (Vector3.Angle(target - from, point - from))));
        }

        /// <summary>
        /// Each character is 65 plus floor(26 × NextDouble()), an uppercase letter A–Z. lowerCase
        /// lowers the whole string; otherwise it stays all uppercase. Size must be at least 1 when
        /// lowerCase is false, because builder[0] is read.
        /// </summary>
        public static string RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            System.Random random = new System.Random();
            char ch;
            for (int i = 0; i < size; i++)
            {
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                builder.Append(ch);
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder[0].ToString().ToUpper() + builder.ToString().Substring(1);
        }
    }
}
