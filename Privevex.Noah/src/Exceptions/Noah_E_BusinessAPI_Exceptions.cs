/*
 * Defines exceptions raised for lock timeouts, bad arguments, removed or read-only objects, failed
 * removal, purge or restore of actions, repeated module launches, connection state, application
 * type, mobile agreement and licensing, and provisioning. Every type derives straight from
 * Exception rather than from a shared base, so a handler must name each type or catch Exception
 * itself. Constructors hand the message and inner exception to the base unchanged, with no checks,
 * so a handler reads exactly what the thrower supplied. Apart from LockTimeoutException, each type
 * offers the same four constructors and declares no members of its own.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Exceptions
{
    /// <summary>
    /// Raised when a wait for a lock runs out. It adds no fields to serialization, so Time and
    /// internalTime do not survive a round trip.
    /// </summary>
    [Serializable]
    public class LockTimeoutException : Exception
    {
        #region Internal variables

        /// <summary>
        /// Protected, so a derived type can assign it directly; no constructor here sets it, so it
        /// stays null unless a subclass does.
        /// </summary>
        protected string internalTime;

        #endregion

        #region Constructors

        /// <summary>
        /// This is the only public constructor, so a thrower cannot attach a message, the lock or
        /// the wait length, and the raised exception carries the framework's default message naming
        /// the type and no inner exception. NoInlining, here and on every member below, stops the
        /// JIT from folding the member into its caller, so it keeps its own stack frame; it does
        /// not change what the member does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LockTimeoutException()
            : base()
        {
        }

        /// <summary>
        /// Deserialization constructor; keep it for every type marked Serializable, or the
        /// exception cannot be rebuilt across a remoting or AppDomain boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LockTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        /// <summary>
        /// Only base data is written; nothing specific to this type is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call writes the message, inner exception and stack data that the protected
            // constructor reads back, and it throws ArgumentNullException when info is null;
            // dropping it leaves a stream the exception cannot be rebuilt from.
            base.GetObjectData(info, context);
        }

        #region Public Properties

        /// <summary>
        /// Always returns null; internalTime is never read or written here.
        /// </summary>
        public string Time
        {
            // Code that builds text from Time gets null, so concatenation adds nothing while
            // calling a method on the value throws NullReferenceException.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return default(string); }
        }

        #endregion
    }
    /// <summary>
    /// Thrown for bad arguments by the domain layer, for example when Action's copy constructor
    /// receives null. It is separate from ArgumentException, so handlers for one do not catch the
    /// other.
    /// </summary>
    [Serializable]
    public class InValidArgException : Exception
    {
        #region Constructors
        /// <summary>
        /// With no message, Message falls back to the framework's default text naming the type, so
        /// a handler learns nothing beyond the type itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InValidArgException()
            : base()
        {
        }
        /// <summary>
        /// A null message is accepted and behaves like the parameterless constructor; an empty
        /// string is kept as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InValidArgException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// inner becomes InnerException, so wrapping a lower-level failure keeps its type and stack
        /// trace for a handler to walk; a null inner is allowed and leaves InnerException null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InValidArgException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Protected, so only a formatter or a subclass reaches it; the base call restores what
        /// Exception.GetObjectData wrote and throws ArgumentNullException when info is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected InValidArgException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// The types from here on share one pattern: the three standard constructors plus the
    /// serialization constructor, with no extra state. Callers tell them apart only by type.
    /// </summary>
    [Serializable]
    public class Noah_E_Object_RemovedException : Exception
    {
        #region Constructors
        /// <summary>
        /// Thrown bare, it names no object; a handler that must know which object was removed needs
        /// the message overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_RemovedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_RemovedException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Use this overload when rethrowing from a catch block, so the original failure survives
        /// as InnerException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_RemovedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// No fields beyond the base exist, so this constructor restores only the base data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Object_RemovedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Sits beside Noah_E_Action_Not_RemovedException, and the two should stay separate types,
    /// since a handler may treat a repeated removal differently from a failed one.
    /// </summary>
    [Serializable]
    public class Noah_E_Action_Already_RemovedException : Exception
    {
        #region Constructors
        /// <summary>
        /// A bare throw identifies the case by type alone; pass a message naming the action if logs
        /// must tell which one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Already_RemovedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Already_RemovedException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Already_RemovedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Restores only base data, matching the absence of any fields of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Action_Already_RemovedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Neither removal exception derives from the other, so their catch clauses may appear in any
    /// order; a catch (Exception) placed before either is rejected by the compiler as unreachable.
    /// </summary>
    [Serializable]
    public class Noah_E_Action_Not_RemovedException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RemovedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RemovedException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Wrap the underlying failure here so the reason the removal did not happen is kept as
        /// InnerException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RemovedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Action_Not_RemovedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// A separate type from the removal failures, so a caller can catch failed purges without also
    /// catching failed removals.
    /// </summary>
    [Serializable]
    public class Noah_E_Action_Not_PurgedException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_PurgedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_PurgedException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// The inner exception is the only way to carry the cause, since the type has no fields for
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_PurgedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Action_Not_PurgedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// No type here shares a base below Exception, so code that maps these errors to user messages
    /// needs its own catch or type check for restore failures.
    /// </summary>
    [Serializable]
    public class Noah_E_Action_Not_RestoredException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RestoredException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RestoredException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Chain the cause through inner rather than folding it into the message, so its stack
        /// trace is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Action_Not_RestoredException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Action_Not_RestoredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Kept apart from Noah_E_Module_OfSameType_Already_LaunchedException so callers can tell the
    /// same module launched twice from another module of the same type already running.
    /// </summary>
    [Serializable]
    public class Noah_E_Module_Already_LaunchedException : Exception
    {
        #region Constructors
        /// <summary>
        /// Thrown bare, it does not say which module; only the message overloads can record that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_Already_LaunchedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_Already_LaunchedException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_Already_LaunchedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Module_Already_LaunchedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Despite the longer name, this is not a subtype of Noah_E_Module_Already_LaunchedException,
    /// so a handler for that type does not catch this one.
    /// </summary>
    [Serializable]
    public class Noah_E_Module_OfSameType_Already_LaunchedException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_OfSameType_Already_LaunchedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_OfSameType_Already_LaunchedException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// The inner exception, if any, passes through unchanged for handlers to inspect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Module_OfSameType_Already_LaunchedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Module_OfSameType_Already_LaunchedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Keep this type distinct from InvalidOperationException so callers can catch writes to
    /// read-only objects on their own.
    /// </summary>
    [Serializable]
    public class Noah_E_Object_ReadOnlyException : Exception
    {
        #region Constructors
        /// <summary>
        /// The default message names only the type, so a handler cannot tell which object or field
        /// was read-only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_ReadOnlyException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_ReadOnlyException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_Object_ReadOnlyException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Restores the base data written by Exception.GetObjectData; there is nothing further to
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_Object_ReadOnlyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// The misspelled "Allready" is part of the public type name; renaming it breaks every caller
    /// that catches it.
    /// </summary>
    [Serializable]
    public class Noah_E_BusinessAPI_AllreadyConnectedException : Exception
    {
        #region Constructors
        /// <summary>
        /// Carries no connection details; a thrower wanting them in logs must use the message
        /// overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyConnectedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyConnectedException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyConnectedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_AllreadyConnectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Pairs with Noah_E_BusinessAPI_AllreadyConnectedException for the opposite state; any lookup
    /// by name, such as Type.GetType or a log filter, must use this exact spelling, capital C
    /// included.
    /// </summary>
    [Serializable]
    public class Noah_E_BusinessAPI_AllreadyDisConnectedException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyDisConnectedException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyDisConnectedException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AllreadyDisConnectedException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_AllreadyDisConnectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Carries nothing about which application type was rejected; put the value in the message text
    /// if logs need it.
    /// </summary>
    [Serializable]
    public class Noah_E_BusinessAPI_AppTypeException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AppTypeException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AppTypeException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// A null inner is allowed and leaves InnerException null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_AppTypeException(string message, Exception inner)
            : base(message, inner)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_AppTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Unlike the types above, this one has no Serializable attribute, so it cannot cross a
    /// serialization boundary even though it declares the serialization constructor. The same holds
    /// for the two types after it.
    /// </summary>
    public class Noah_E_BusinessAPI_NoahMobileAgreementException : Exception
    {
        #region Constructors
        /// <summary>
        /// Like the others, it derives directly from Exception, so no license-specific base catches
        /// it together with its neighbours.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileAgreementException()
            : base()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileAgreementException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileAgreementException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Still callable from subclasses, which can forward their own SerializationInfo through
        /// it; the base call restores only base data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_NoahMobileAgreementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// No Serializable attribute, as with the type above; only the type name tells it apart from
    /// other license errors.
    /// </summary>
    public class Noah_E_BusinessAPI_NoahMobileInternetWithDemoLicenseException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileInternetWithDemoLicenseException()
            : base()
        {
        }
        /// <summary>
        /// A null message falls back to the framework's default text naming the type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileInternetWithDemoLicenseException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_NoahMobileInternetWithDemoLicenseException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Declared protected like the others, so only derived types can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_NoahMobileInternetWithDemoLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// No Serializable attribute here either; it carries only a message and an optional inner
    /// exception.
    /// </summary>
    public class Noah_E_BusinessAPI_ProvisionException : Exception
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_ProvisionException()
            : base()
        {
        }
        /// <summary>
        /// The message is the only place to say what failed during provisioning, since the type
        /// defines no fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_ProvisionException(string message)
            : base(message)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Noah_E_BusinessAPI_ProvisionException(string message, Exception inner)
            : base(message, inner)
        {
        }
        /// <summary>
        /// Mirrors the serialization constructor of the serializable types, restoring only what
        /// Exception itself wrote.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Noah_E_BusinessAPI_ProvisionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
