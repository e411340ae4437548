/*
 * Serializable command pairing one of four command kinds with an untyped parameter.
 */
using System;

namespace EVDERIA.ManagedDB
{
	[Serializable]
	public class IxdaviaCommand
	{
		public IxdaviaCommandType CommandType { get; set; }
		public object Parameter { get; set; }
	}

	public enum IxdaviaCommandType
	{
		GetPatient = 0,
		PutPatient,
		DeleteAction,
		GetClientIDs
	}
}
