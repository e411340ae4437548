/*
 * Callback contract: three queries each return a bool and put their result in an out parameter,
 * and BusinessAPIEvent receives event notifications.
 */
namespace Privevex.Noah.BusinessAPI
{
	public interface IBSCallBack
	{
		bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID);

		bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID);

		bool Login(out int UserID);

		void BusinessAPIEvent(object source, IBusinessAPIEventArg e);
	}
}
