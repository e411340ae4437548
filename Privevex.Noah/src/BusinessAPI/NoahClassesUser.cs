using System;
using Privevex.Noah.Common;
using System.Xml.Schema;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// NOAH eHealth -suite 
    /// </summary>
    public class NoahESUser 
    {
        private Guid m_UserAccountId;
        private int m_LegacyUserId;
        private string m_Initials;
        private bool m_IsEmailVerified;
        private Guid? m_DefaultStoreId;
        private bool m_IsActive;
        private bool m_IsLocked;
        private DateTime? m_LastPasswordReset;
        private DateTime? m_LastLogin;
        private DateTime m_Created;
        private DateTime m_Updated;
        private string m_EmailAddress;
        private NoahESRoleId m_NoahRoleId;
        private string m_FirstName;
        private string m_MiddleName;
        private string m_LastName;
        private string m_Image;
        private string m_Notes;
        private string m_PhoneNumber;

        /// <summary>
        /// Id of the user account.
        /// </summary>
        public Guid UserAccountId
        {
            get { return this.m_UserAccountId; }
            set { this.m_UserAccountId = value; }
        }

        /// <summary>
        /// NOAH Internal LegacyUserId.
        /// </summary>
        public int LegacyUserId
        {
            get { return this.m_LegacyUserId; }
            set { this.m_LegacyUserId = value; }
        }

        /// <summary>
        /// User's Initial
        /// </summary>
        public string Initials
        {
            get { return this.m_Initials; }
            set { this.m_Initials = value; }
        }

        /// <summary>
        /// Whether the user's e-mail address is verified.
        /// </summary>
        public bool IsEmailVerified
        {
            get { return this.m_IsEmailVerified; }
            set { this.m_IsEmailVerified = value; }
        }

        /// <summary>
        /// The user's default store.
        /// </summary>
        public Guid? DefaultStoreId
        {
            get { return this.m_DefaultStoreId; }
            set { this.m_DefaultStoreId = value; }
        }

        /// <summary>
        /// Whether the user is active.
        /// </summary>
        public bool IsActive
        {
            get { return this.m_IsActive; }
            set { this.m_IsActive = value; }
        }

        /// <summary>
        /// Whether the user is locked.
        /// </summary>
        public bool IsLocked
        {
            get { return this.m_IsLocked; }
            set { this.m_IsLocked = value; }
        }

        /// <summary>
        /// Time of the last password reset.
        /// </summary>
        public DateTime? LastPasswordReset
        {
            get { return this.m_LastPasswordReset; }
            set { this.m_LastPasswordReset = value; }
        }

        /// <summary>
        /// Time of the last login.
        /// </summary>
        public DateTime? LastLogin
        {
            get { return this.m_LastLogin; }
            set { this.m_LastLogin = value; }
        }

        /// <summary>
        /// Time the user was created.
        /// </summary>
        public DateTime Created
        {
            get { return this.m_Created; }
            set { this.m_Created = value; }
        }

        /// <summary>
        /// Time the user was last updated.
        /// </summary>
        public DateTime Updated
        {
            get { return this.m_Updated; }
            set { this.m_Updated = value; }
        }       
        /// <summary>
        /// E-mail address of the user.
        /// </summary>
        public string EmailAddress
        {
            get { return this.m_EmailAddress; }
            set { this.m_EmailAddress = value; }
        }

        /// <summary>
        /// Role of the user.
        /// </summary>
        public NoahESRoleId NoahRoleId
        {
            get { return this.m_NoahRoleId; }
            set { this.m_NoahRoleId = value; }
        }

        /// <summary>
        /// Name of the user
        /// </summary>
        public string FirstName
        {
            get { return this.m_FirstName; }
            set { this.m_FirstName = value; }
        }

        /// <summary>
        /// Name of the user
        /// </summary>
        public string MiddleName
        {
            get { return this.m_MiddleName; }
            set { this.m_MiddleName = value; }
        }

        /// <summary>
        /// Name of the user
        /// </summary>
        public string LastName
        {
            get { return this.m_LastName; }
            set { this.m_LastName = value; }
        }

        /// <summary>
        /// User's Image
        /// </summary>
        public string Image
        {
            get { return this.m_Image; }
            set { this.m_Image = value; }
        }

        /// <summary>
        /// Any specific remarks of the user
        /// </summary>
        public string Notes
        {
            get { return this.m_Notes; }
            set { this.m_Notes = value; }
        }

        /// <summary>
        /// Contact number of the user
        /// </summary>
        public string PhoneNumber
        {
            get { return this.m_PhoneNumber; }
            set { this.m_PhoneNumber = value; }
        }

        /// <summary>
        /// Copies a shared-library user into this type. A user marked as deleted gives null, so
        /// callers must check for null.
        /// </summary>
        internal static NoahESUser Create(NoahSystemCS_SharedLib.NoahESUser org)
        {
            NoahESUser user = new NoahESUser();

            if (org.IsDeleted == false)
            {
                user.UserAccountId = org.UserAccountId;
                user.LegacyUserId = org.LegacyUserId;
                user.Initials = org.Initials;
                user.IsEmailVerified = org.IsEmailVerified;
                user.DefaultStoreId = org.DefaultStoreId;
                user.IsActive = org.IsActive;
                user.IsLocked = org.IsLocked;
                user.LastPasswordReset = org.LastPasswordReset;
                user.LastLogin = org.LastLogin;
                user.Created = org.Created;
                user.Updated = org.Updated;
                user.EmailAddress = org.EmailAddress;
                // The role is converted by its numeric value. A value with no matching
                // NoahESRoleId member is still kept as that number.
                user.NoahRoleId = (NoahESRoleId)org.NoahRoleId;
                user.FirstName = org.FirstName;
                user.MiddleName = org.MiddleName;
                user.LastName = org.LastName;
                user.Image = org.Image;
                user.Notes = org.Notes;
                user.PhoneNumber = org.PhoneNumber;
            }
            else
            {
                user = null;
            }
            return user;
        }

        public NoahESUser()
        {
        }

        internal NoahESUser(string emailAddress, int legacyUserId, string initials)
        {
            m_EmailAddress = emailAddress;
            m_LegacyUserId = legacyUserId;
            m_Initials = initials;
        }
    }

    /// <summary>
    /// Instance of a user
    /// </summary>
    public class User : Privevex.Noah.Common.User
    {
        private int m_UserID;
        private int m_InstanceID;
        /// <summary>
        /// Refresh does not load anything itself. It raises RefreshUser, and subscribers are
        /// expected to reload the user.
        /// </summary>
        public delegate void UserRefreshHandler(object sender, UserRefreshEventArg args);
        public event UserRefreshHandler RefreshUser;

        /// <summary>
        /// Initialize a user instance.
        /// Not for use by application developers.
        /// </summary>
        /// <param name="InstanceID">Id of the instance the user belongs to</param>
        /// <param name="Name">User's given name</param>
        /// <param name="LoginName">User's loginname - should be unique, may containt spaces</param>
        /// <param name="Initials">User's initials, may contain spaces.</param>
        /// <param name="UserID">Id of the user</param>
        /// <param name="UserGuid">Guid of the user</param>
        public User(int InstanceID, string Name, string LoginName, string Initials, int UserID, Guid UserGuid)
            : base(Name, LoginName, Initials, UserGuid)
        {
            m_UserID = UserID;
            m_InstanceID = InstanceID;
        }

        /// <summary>
        /// Reloads the user from server.
        /// </summary>
        public void Refresh()
        {
            OnRefresh();
        }

        /// <summary>
        /// The event arguments are created even when nobody has subscribed. With no handler, the
        /// call does nothing else.
        /// </summary>
        internal void OnRefresh()
        {
            UserRefreshEventArg args = new UserRefreshEventArg(this);
            if (RefreshUser != null)
            {
                RefreshUser(this, args);
            }
        }

        /// <summary>
        /// The numeric id given to the constructor. It is read-only after construction.
        /// </summary>
        public int UserID
        {
            get { return m_UserID; }
        }

        internal User()
            : this(0, null, null, null, 0, Guid.Empty)
        {
        }

        /// <summary>
        /// The user as the Noah client gives it.
        /// </summary>
        internal User(int InstanceID, Privevex.Noah.ClientIF.IUser user)
            : base(InstanceID, 0, user)
        {
            m_UserID = user.ID;
            m_InstanceID = InstanceID;
        }

        /// <summary>
        /// The id of the user, set when the user is made from the current user's id.
        /// </summary>
        internal int ID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        /// <summary>
        /// The user as it is handed to the Noah client.
        /// </summary>
        internal object TheUser
        {
            get { return this; }
        }
    }

    /// <summary>
    /// Arguments for the UserRefresh event.
    /// </summary>
    public class UserRefreshEventArg : EventArgs
    {
        private User m_user;

        /// <summary>
        /// Initializes a new instance of the UserRefreshEventArg class.
        /// </summary>
        /// <param name="user">User that was refreshed</param>
        public UserRefreshEventArg(User user)
        {
            m_user = user;
        }

        /// <summary>
        /// The user named in the refresh notification. Only this assembly can replace it.
        /// </summary>
        public User User
        {
            get { return m_user; }
            internal set { m_user = value; }
        }
    }
}
