/*
 * Read-only event data handed to IBSCallBack.BusinessAPIEvent; every member has only a getter, so
 * a consumer cannot change it.
 */
namespace Privevex.Noah.BusinessAPI
{
	using NOAHEventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType;

	public interface IBusinessAPIEventArg
	{
		/// <summary>
		/// Through the alias above, NOAHEventType is the type nested in the BusinessAPI class.
		/// </summary>
		NOAHEventType EventType
		{
			get;
		}

		int ActionId
		{
			get;
		}

		int SessionId
		{
			get;
		}

		int UpdatedID
		{
			get;
		}

		int ModuleId
		{
			get;
		}

		int UserId
		{
			get;
		}

		int RunningModuleHandle
		{
			get;
		}

		int PatientId
		{
			get;
		}

		string Description
		{
			get;
		}

		object CustomEventData
		{
			get;
		}
	}
}
