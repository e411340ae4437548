/*
 * System activity codes for the HIPAA log; the explicit 4 and 10 equal the values the members
 * before them already imply, so the codes run from 0 to 19 without gaps.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum HIPAASystemActivityInf
	{
		LevelsEdited,
		SecuritySettingChanges,
		ApplicationRegisteredWithNoah,
		DatabaseNewCreated,
		DatabaseBackup = 4,
		DatabaseRestored,
		ActivityLogViewed,
		ActivityLogArchived,
		ActivityLogDeleted,
		SettingsChanged,
		LoginSystemChange = 10,
		PasswordExpires,
		ChangeDefaultPassword,
		StrongPasswords,
		HipaaLogConverted,
		ActivityLogCopied,
		ActivityLogExported,
		ActivityLogArchiveViewed,
		ActivityLogArchiveCopied,
		ActivityLogArchiveExported
	}
}
