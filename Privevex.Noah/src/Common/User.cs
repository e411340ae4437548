/*
 * Holds a user's name, login name, initials, setup bytes and GUID, plus an instance id and module
 * id when built from a client user. A user can be built empty, from a GUID alone, from name, login
 * name and initials, or from a client IUser whose GUID string is parsed. After construction every
 * value except the GUID can be changed through its property.
 */
using System;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    public class User
    {
        #region LOCAL PROPERTIES

        private int _moduleID;
        private string _initials;
        private string _name;
        private string _loginName;
        private byte[] _setup;
        /// <summary>
        /// The instance and module ids are set only by the IUser constructor and stay 0 otherwise.
        /// </summary>
        private int _instanceID;
        private Guid _userGUID;
        #endregion
        #region CONSTRUCTOR

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal User()
        {
        }

        /// <summary>
        /// Only the GUID is set; every other field keeps its default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal User(Guid userGUID)
        {
            _userGUID = userGUID;
        }

        /// <summary>
        /// Setup and the instance and module ids keep their defaults here.
        /// </summary>
        internal User(string name, string loginName, string initials, Guid userGUID)
        {
            _name = name;
            _loginName = loginName;
            _initials = initials;
            _userGUID = userGUID;
        }

        /// <summary>
        /// Reads user.UserGUID first, so a null user or a malformed GUID throws before any property
        /// is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal User(int InstanceID, int moduleID, IUser user)
        {
            this._instanceID = InstanceID;
            this._moduleID = moduleID;

            this._userGUID = new Guid(user.UserGUID);

            // These go through the property setters, which only store the values; Setup keeps
            // whatever array the client returns, with no copy made here.
            this.Initials = user.Initials;
            this.Name = user.Name;
            this.LoginName = user.LoginName;
            this.Setup = user.Setup;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// User initials
        /// </summary>
        public string Initials
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _initials;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _initials = value;
            }
        }

        /// <summary>
        /// User's GUID
        /// </summary>
        public Guid UserGUID
        {
            // No setter: the GUID is fixed once a constructor sets it, and the parameterless
            // constructor leaves it at its default.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _userGUID;
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Login name.
        /// </summary>
        public string LoginName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _loginName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _loginName = value;
            }
        }

        /// <summary>
        /// User specific parameters. 
        /// </summary>
        public byte[] Setup
        {
            // Returns the stored array itself, so element changes made by a caller alter this
            // user's setup.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _setup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _setup = value;
            }
        }

        #endregion
    }
}
