// Stand-in for the Track-It client session (TrackIt.Core.ClientSession), written for this project.
using TrackIt.Core.Security;

namespace TrackIt.Core.ClientSession
{
    public interface IClientSession
    {
        ClientCredentials ClientCredentials { get; }
    }

    internal class ComponentClientSession : IClientSession
    {
        private ClientCredentials m_Credentials;

        internal ComponentClientSession(ClientCredentials credentials)
        {
            m_Credentials = credentials;
        }

        public ClientCredentials ClientCredentials
        {
            get { return m_Credentials; }
        }
    }
}
