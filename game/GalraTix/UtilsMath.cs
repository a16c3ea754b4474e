using UnityEngine;

namespace GalraTix {
    public class UtilsMath
    {

        /// <summary>
        /// Clamp value into specified range
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float ClampValue(float val, float min, float max)
        {
            if (val < min)
            {
                return min;
            }
            else if (val > max)
            {
                return max;
            }
            return val;
        }

        /// <summary>
        /// Calculates the direction (-1,0,1) for the angle.
        /// </summary>
        /// <param name="fwd">Vector representing object forward vector (in 2d ignore z).</param>
        /// <param name="targetDir">Vector representing the direction between the object and the target it's rotating into (in 2d ignore z).</param>
        /// <returns>Direction (-1, 0, 1)</returns>
        public static float AngleDir(Vector2 fwd, Vector2 targetDir) {
            Vector3 fwd3 = new Vector3(fwd.x, fwd.y, 0);
            Vector3 targetDir3 = new Vector3(targetDir.x, targetDir.y, 0);
            // The flat vectors lie in the XY plane, so their cross product points along Z, the
            // plane's up; a counter-clockwise target gives 1.
            return AngleDir(fwd3, targetDir3, Vector3.forward);
        }

        /// <summary>
        /// Calculates the direction (-1,0,1) for the angle.
        /// </summary>
        /// <param name="fwd">Vector representing object forward vector.</param>
        /// <param name="targetDir">Vector representing the direction between the object and the target it's rotating into.</param>
        /// <param name="up">Vector representing the object corresponding up vector.</param>
        /// <returns>Direction (-1, 0, 1)</returns>
        public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(perp, up);

            // The >= test means 0 is never returned, so the else branch cannot be reached.
            // Parallel vectors count as 1.
            if (dir >= 0f)
            {
                return 1f;
            }
            else if (dir < 0f)
            {
                return -1f;
            }
            else
            {
                return 0f;
            }            
        }

        /// <summary>
        /// Calculates the angle difference between forward vector and direction vector
        /// </summary>
        /// <param name="fwd"></param>
        /// <param name="targetDir"></param>
        /// <param name="upDir"></param>
        /// <returns></returns>
        public static float AngleDiff(Vector3 fwd, Vector3 targetDir, Vector3 upDir)
        {
            float diff = Vector3.Angle(fwd, targetDir);
            // Vector3.Angle gives 0 to 180 degrees, and the sign from AngleDir turns it into a
            // signed angle.
            return diff * AngleDir(fwd, targetDir, upDir);
        }

        public static float AngleDiff(Vector2 fwd, Vector2 targetDir) {
            float diff = Vector2.Angle(fwd, targetDir);
            return diff * AngleDir(fwd, targetDir);
        }

        /// <summary>
        /// normalize the angle between -180 and 180
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static float NormalizeAngle(float angle)
        {
            // Wraps only once. For example, 200 becomes −160, but 600 becomes 240.
            if (angle > 180)
            {
                angle -= 360;            
            }
            if (angle < -180)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>
        /// Calculate the smallest value between to angles
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static float SmallestDiffBetweenAngles(float from, float to)
        {
            // For example, from 350 to 10 gives −340, which wraps to 20. Inputs whose difference
            // is beyond ±540 are not fully wrapped.
            float diff = to - from;
            if (diff > 180f)
            {
                diff -= 360f;
            }
            if (diff < -180f)
            {
                diff += 360f;
            }
            return diff;            
        }
    }
}
