// Stand-in for the Track-It login types (TrackIt.Core.Security), written for this project.
// Logins are kept as given; nothing checks the password.
namespace TrackIt.Core.Security
{
    public enum AuthenticationType
    {
        ComponentLogin
    }

    public class LoginInfo
    {
        internal LoginInfo(string componentName, string userName, string password, AuthenticationType authenticationType)
        {
            ComponentName = componentName;
            UserName = userName;
            Password = password;
            AuthenticationType = authenticationType;
        }

        public string ComponentName { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public AuthenticationType AuthenticationType { get; private set; }
    }

    public class LoginInfoFactory
    {
        public static LoginInfoFactory GetInstance()
        {
            return new LoginInfoFactory();
        }

        public LoginInfo CreateComponentLoginInfo(string componentName, string userName, string password, AuthenticationType authenticationType)
        {
            return new LoginInfo(componentName, userName, password, authenticationType);
        }
    }

    /// <summary>
    /// The identity a client session works under: the login's user name.
    /// </summary>
    public class ClientCredentials
    {
        internal ClientCredentials(string principalName)
        {
            PrincipalName = principalName;
        }

        public string PrincipalName { get; private set; }
    }
}
