/*
 * Mobile app kinds numbered from 1 up to ServiceApp at 5, so the default value 0 matches no
 * member.
 */
namespace Privevex.Noah.Common
{
	public enum MobileAppType
	{
		FittingApp = 1,
		MeasurementApp,
		GeneralApp,
		UnknowApp,
		ServiceApp
	}
}
