/*
 * Scales position and size of a Rect by one factor: (10,20,30,40) times 2 gives (20,40,60,80).
 */
using UnityEngine;

namespace BradeRel.Unity
{
    public static class CSMathf
    {
        public static Rect Multiply(Rect rect, float val)
        {
            var ret = new Rect(rect);
            ret.x *= val;
            ret.y *= val;
            ret.width *= val;
            ret.height *= val;
            return ret;
        }
    }
}
