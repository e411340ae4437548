/*
 * Public byte limits for BLOB sizes and a client gender enumeration.
 */
using System;

namespace Privevex.Noah.Common
{
    public static class NoahPublicConstants
    {
        // These sizes are in bytes

        public const Int32 MaximumBigBLOBSize = 3 * 1024 * 1024;
        public const Int32 MaximumSmallBLOBSize = 3 * 1024 * 1024;
        public const Int32 MaximumSetupBLOBSize = 128 * 1024;

        #region Public enums

        public enum ClientGender
        {
            /// <summary>
            /// Unknown comes first, so its value 0 is the default of an unset ClientGender.
            /// </summary>
            Unknown,
            Male,
            Female
        }

        #endregion
    }
}
