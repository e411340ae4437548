// Stands in for Noah's NoahSystemCS_SharedLib assembly: the types Privevex.Noah uses from it
// (NoahSoftwareUpdateAPI, NoahClassesUser). Only the types and members Privevex.Noah calls are here.
using System;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// The engine commands of the Noah client that the software update and the remote log send.
    /// </summary>
    public enum Noah4EngineCommandEnum
    {
        GetNumberOfChuncksFromFile, GetChunckFromFile, CollectFile, GetNoahUpdateFile, GetNoahModuleUpdateFile,
        SetNoahModuleUpdateFileNotValidForPC
    }

    [Serializable]
    public class NoahESUser
    {
        public bool IsDeleted { get; set; }
        public Guid UserAccountId { get; set; }
        public int LegacyUserId { get; set; }
        public string Initials { get; set; }
        public bool IsEmailVerified { get; set; }
        public Guid? DefaultStoreId { get; set; }
        public bool IsActive { get; set; }
        public bool IsLocked { get; set; }
        public DateTime? LastPasswordReset { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string EmailAddress { get; set; }
        public int NoahRoleId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Image { get; set; }
        public string Notes { get; set; }
        public string PhoneNumber { get; set; }
    }
}
