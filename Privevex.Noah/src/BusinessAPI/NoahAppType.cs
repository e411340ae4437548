/*
 * Flag set of application kinds backed by a long, so members combine with | and bits past 31, from
 * FluidHealth upward, still fit.
 */
using System;

namespace Privevex.Noah.BusinessAPI
{
	[Flags]
	public enum NoahAppType : long
	{
		BusinessSystem = 1L,
		PatientManger = 2L,
		UserManger = 4L,
		Register4 = 64L,
		NonNoahPlugin = 8192L,
		HIPAALogPlugin = 16384L,
		UserAdmPlugin = 32768L,
		PatientNoPlugin = 65536L,
		BackupPlugin = 131072L,
		NoahInfPlugin = 262144L,
		UpdateSoftwareAPI = 2097152L,
		NoahMessagePlugin = 4194304L,
		/// <summary>
		/// 6291456 is 2097152 + 4194304, so this value sets both the UpdateSoftwareAPI and
		/// NoahMessagePlugin bits, and HasFlag(NoahLogUtillPlugin) is true only when both are set.
		/// </summary>
		NoahLogUtillPlugin = 6291456L,
		ServerAdministrationPlugin = 33554432L,
		SoftwareUpdatePlugin = 67108864L,
		DuplicatePatientSearchPlugin = 536870912L,
		NoahMobilePlugin = 1073741824L,
		FluidHealth = 0x100000000L,
		NoahSuite = 0x200000000L,
		CareCoordinationSuite = 0x400000000L,
		IntegratedDE = 0x800000000L,
		WebClient = 0x1000000000L,
		MedicalDocumentSystem = 0x2000000000L,
		IntegratedAdministrator = 0x4000000000L,
		IntegratedDMS = 0x8000000000L,
		IntegratedILS = 0x10000000000L,
		IntegratedPDE = 0x20000000000L
	}
}
