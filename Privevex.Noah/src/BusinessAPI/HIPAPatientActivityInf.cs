/*
 * Patient activity codes numbered implicitly, from Add at 0 to QueryView at 15, so inserting a
 * member shifts every later code.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum HIPAPatientActivityInf
	{
		Add,
		Edit,
		Delete,
		View,
		Print,
		PrintBasicReport,
		PrintExtReport,
		ExportNHA,
		ExportDemographicComma,
		ExportInstrumentComma,
		ExportRemoteComma,
		ExportXML,
		ImportMerge,
		ImportReplace,
		ImportNew,
		QueryView
	}
}
