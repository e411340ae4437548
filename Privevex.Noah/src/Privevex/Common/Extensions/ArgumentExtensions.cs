/*
 * Guard extension methods: each checks one value and either returns with no effect or throws an
 * argument exception carrying the argument name it was given.
 */
namespace Privevex.Common.Extensions
{
    using System;
    using System.Runtime.CompilerServices;

    internal static class ArgumentExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NotNull<T>(this T data, string argumentName)
            where T : class
        {
            if (data == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ValidRange<T>(this T data, string argumentName, T minValue, T maxValue)
            where T : IComparable<T>
        {
            // The range is half-open, so minValue passes and maxValue fails: with min 0 and max
            // 10, 9 passes and 10 throws. A null reference also throws out-of-range here, not
            // ArgumentNullException.
            if ((data == null) || (data.CompareTo(minValue) < 0) || (data.CompareTo(maxValue) >= 0))
            {
                throw new ArgumentOutOfRangeException(argumentName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NotGreaterThan<T>(this T data, string argumentName, T maxValue)
            where T : IComparable<T>
        {
            // A value equal to maxValue passes; only values that compare greater throw.
            if ((data == null) || (data.CompareTo(maxValue) > 0))
            {
                throw new ArgumentOutOfRangeException(argumentName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NotLessThan<T>(this T data, string argumentName, T minValue)
            where T : IComparable<T>
        {
            // A value equal to minValue passes; only values that compare smaller throw.
            if ((data == null) || (data.CompareTo(minValue) < 0))
            {
                throw new ArgumentOutOfRangeException(argumentName);
            }
        }
    }
}
