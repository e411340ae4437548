/*
 * Data formats with fixed values; Unknown at 0 is what an unset field holds.
 */
namespace Privevex.Noah.Common
{
	public enum FastViewDataFormat
	{
        Unknown = 0,
        Pdf = 1,
        Rtf = 2,
        Jpg = 3
	}
}
