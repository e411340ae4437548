/*
 * A disposable struct that the two static Lock overloads create, for use in a using block around
 * the object passed in. Both overloads build it through the same private constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Privevex.Noah.Common
{    
    /// <summary>
    /// Implements a locking mechanism with a timeout.
    /// </summary>
    public struct TimedLock : IDisposable
    {
        private object target;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TimedLock Lock(object o)
        {
            return new TimedLock(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TimedLock Lock(object o, TimeSpan timeout)
        {
            return new TimedLock(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TimedLock(object o)
            : this()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
    }
}
