using System;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Type of the authentications BestHTTP supports.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown, unsupported authentication type or an error stopped BestHTTP to determine the exact type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Basic HTTP authentication.
        /// </summary>
        Basic,
    }

    /// <summary>
    /// Represents a set of user credentials.
    /// </summary>
    public sealed class Credentials
    {
        #region Public Properties

        /// <summary>
        /// Type of the authentication.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// User's name.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Password the user uses.
        /// </summary>
        public string Password { get; private set; }

        #endregion

        /// <summary>
        /// Without an explicit type, the credentials are marked Unknown.
        /// </summary>
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password)
        {}

        /// <summary>
        /// Values are stored exactly as given, with no null checks. The private setters fix them
        /// after construction.
        /// </summary>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
}
