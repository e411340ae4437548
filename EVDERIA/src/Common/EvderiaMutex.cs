/*
 * Wraps a named Windows mutex that processes of any account can open, wait on and release, and
 * counts its own successful waits so Dispose can release each one. The constructor either creates
 * the mutex or, when another process already created it, reopens it with Synchronize and Modify
 * rights; MutexCreated is true only for the creator. Subclasses only supply fixed names under the
 * Global\ prefix, or, in NamedMutex, the caller's name.
 */
using System;
using System.Threading;
using System.Security.Principal;
using System.Security.AccessControl;

namespace EVDERIA.Common
{
	public abstract class EvderiaMutex : IDisposable
	{
		private Mutex mutex;

		public bool MutexCreated { get; set; }

		private bool OpenedExisting { get; set; }

		/// <summary>
		/// Successful waits not yet released; Dispose calls ReleaseMutex this many times.
		/// </summary>
		private int timesAcquired;

		public EvderiaMutex(string mutexName)
		{
			if (String.IsNullOrEmpty(mutexName))
				throw new InvalidOperationException("mutexname must be suplied!");

			OpenedExisting = false;

			// The World SID grants Everyone Synchronize and Modify, the rights needed to wait on
			// and release the mutex from another account.
			SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			MutexAccessRule rule = new MutexAccessRule(sid, MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
			MutexSecurity security = new MutexSecurity();
			security.AddAccessRule(rule);

			bool createdNew;
			// initiallyOwned is false, so construction never takes ownership; only WaitOne does.
			mutex = new Mutex(false, mutexName, out createdNew, security);

			// Some other process was first, and this process runs under a non-elevated user token
			if (!createdNew)
			{
				try
				{
					mutex.Close();
					mutex = Mutex.OpenExisting(mutexName, MutexRights.Synchronize | MutexRights.Modify);
					OpenedExisting = true;
				}
				catch
				{
					// If reopening fails the handle stays closed and both flags are false, so
					// WaitOne throws.
					createdNew = false;
				}
			}

			this.MutexCreated = createdNew;
		}

		public bool WaitOne(int millisencondsTimeOut)
		{
			if (!this.MutexCreated && !this.OpenedExisting)
				throw new InvalidOperationException("Cannot wait for a non-created mutex!");

			if (!mutex.WaitOne(millisencondsTimeOut, false))
				return false;
			timesAcquired++;
			return true;
		}

		/// <summary>
		/// Only the creating instance can return true, and only if it owns the mutex at once with a
		/// zero timeout; an opener gets false without waiting.
		/// </summary>
		public bool IsSingleInstance()
		{
			return MutexCreated && WaitOne(0);
		}



		#region IDisposable Members

		/// <summary>
		/// Must run on the thread that made the waits, because ReleaseMutex throws when called by a
		/// thread that does not own the mutex.
		/// </summary>
		public void Dispose()
		{
			if (mutex != null)
			{
				// Each successful wait, by the creator or by an opener, is released once.
				for (; timesAcquired > 0; timesAcquired--)
					mutex.ReleaseMutex();
				
				mutex.Close();
				mutex = null;
			}
		}
        #endregion
	}

	public class SyncSvcFilesMutex : EvderiaMutex
	{
		public SyncSvcFilesMutex()
			: base(@"Global\EVDERIA-SyncService-{49F08FE7-0843-413a-9741-4578F5415813}")
		{
		}
	}

	public class SyncSvcProcessMutex : EvderiaMutex
	{
		public SyncSvcProcessMutex()
			: base(@"Global\SyncSvc-{DF06CCFA-4B73-4CCC-92A8-759F4B9DD98F}")
		{
		}
	}

	public class BRIVAVIK4Mutex : EvderiaMutex
	{
		public BRIVAVIK4Mutex()
			: base(@"Global\BRIVAVIK4-{FCC0F1D1-B111-45AD-9B0D-7B6EA418F4F4}")
		{
		}
	}

	public class SetupMutex : EvderiaMutex
	{
		public SetupMutex()
			: base(@"Global\BRIVAVIK4Setup-{0D59266F-BDFA-483E-BEF7-3E59909237A3}")
		{
		}
	}

    public class NamedMutex : EvderiaMutex
    {
        public NamedMutex(string mutexName)
            : base(mutexName)
        {

        }

    }
}
