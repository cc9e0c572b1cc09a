using System;
using UnityEngine;

namespace BradeRel.Unity
{
    /// <summary>
    /// Enum helper class of CS quiz.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Gets the number of the enumeration type elements.
        /// </summary>
        /// <returns>The number of elements.</returns>
        /// <param name="e">A value of the enumeration type.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static int Length<T>(this T e)
            where T : IComparable, IFormattable, IConvertible
        {
            // Only T matters and e is never read. A non-enum T such as int meets the constraints
            // but makes GetValues throw.
            return Enum.GetValues(typeof(T)).Length;
        }
    }
}
