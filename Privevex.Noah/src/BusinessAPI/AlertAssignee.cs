namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Undefined is 0, the default for an unset field.
	/// </summary>
	public enum AlertAssigneeType
	{
		Undefined,
		All,
		User,
		Unassigned
	}

	/// <summary>
	/// Who a dashboard alert is assigned to.
	/// </summary>
	[System.Serializable]
	public class AlertAssignee
	{
		public AlertAssignee(int id, AlertAssigneeType type)
		{
			ID = id;
			Type = type;
		}

		public int ID { get; set; }
		public AlertAssigneeType Type { get; set; }
	}
}
