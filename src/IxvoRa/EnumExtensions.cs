/*
 * Tests whether an enum value and a flag share any set bit.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace IxvoRa
{
    public static class EnumExtensions
    {
        public static bool IsFlagSet(this Enum e, Enum flag)
        {
            // A zero flag always gives false.
            return ((((IConvertible)e).ToInt32( CultureInfo.InvariantCulture ) & ((IConvertible)flag).ToInt32( CultureInfo.InvariantCulture )) != 0);
        }

    }

}
