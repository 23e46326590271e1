// Stand-in for the Track-It session manager (TrackIt.Core.SessionManagement), written for this project.
// Every login is accepted as given.
using System;
using TrackIt.Core.ClientSession;
using TrackIt.Core.Security;

namespace TrackIt.Core.SessionManagement
{
    public class SessionManagement : IDisposable
    {
        internal SessionManagement()
        {
        }

        public IClientSession OpenSession(LoginInfo loginInfo)
        {
            return new ComponentClientSession(new ClientCredentials(loginInfo.UserName));
        }

        public void CloseSession(IClientSession clientSession)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SessionManagementFactory
    {
        public static SessionManagement GetInstance()
        {
            return new SessionManagement();
        }
    }
}
