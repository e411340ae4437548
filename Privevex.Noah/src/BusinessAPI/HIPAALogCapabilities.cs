/*
 * Log capability flags stored in a short; each member is one bit, so 3 means logging plus backup
 * support.
 */
using System;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
	[Flags]
	public enum HIPAALogCapabilities : short
	{
		None = 0,
		LoggingSupported = 1,
		BackupSupported = 2,
		ArchivingSupported = 4,
		SizeInfoSupported = 8
	}
}
