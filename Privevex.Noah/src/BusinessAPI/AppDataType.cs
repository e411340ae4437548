/*
 * Kinds of data a value can hold; DateTime, Int16, Int32 and String here are enum members, not the
 * System types.
 */
using System;

namespace Privevex.Noah.BusinessAPI
{
	public enum AppDataType
	{
		DateTime,
		Int16,
		Int32,
		String
	}
}
