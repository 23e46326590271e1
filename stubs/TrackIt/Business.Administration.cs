// Stand-in for the Track-It administration business layer (TrackIt.Business.Administration), written for this project.
// Answers from the in-memory help desk (HelpDeskStore).
using System;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.DataAccess;
using TrackIt.Core.Security;

namespace TrackIt.Business.Administration
{
    public class Administration : IDisposable
    {
        internal Administration()
        {
        }

        /// <summary>
        /// Null when no technician has this name.
        /// </summary>
        public TechnicianInfo GetTechnicianByName(DBSession session, string name)
        {
            return HelpDeskStore.Technicians.Find(t => HelpDeskStore.NameEquals(t.Name, name));
        }

        public TechnicianInfo GetTechnicianInfo(DBSession session, int id)
        {
            return HelpDeskStore.Technicians.Find(t => t.Id == id);
        }

        /// <summary>
        /// Null when no priority has this name.
        /// </summary>
        public Priority[] FindPrioritiesByName(DBSession session, string name)
        {
            Priority[] priorities = HelpDeskStore.Priorities.FindAll(p => HelpDeskStore.NameEquals(p.Name, name)).ToArray();
            return priorities.Length > 0 ? priorities : null;
        }

        public Priority GetPriorityInfo(DBSession session, int id)
        {
            return HelpDeskStore.Priorities.Find(p => p.Id == id);
        }

        public User GetUserBySID(DBSession session, string sid)
        {
            User user = HelpDeskStore.FindUser(session, u => sid != null && String.Equals(u.SID, sid, StringComparison.OrdinalIgnoreCase));
            if (user == null)
                throw new ObjectNotFoundException("No user with SID " + sid);
            return user;
        }

        public User GetUserByFullName(DBSession session, string fullName)
        {
            User user = HelpDeskStore.FindUser(session, u => HelpDeskStore.NameEquals(u.FullName, fullName));
            if (user == null)
                throw new ObjectNotFoundException("No user named " + fullName);
            return user;
        }

        /// <summary>
        /// The user is kept when the session's transaction commits.
        /// </summary>
        public void CreateUser(DBSession session, User user)
        {
            session.Persist(user);
        }

        public void Dispose()
        {
        }
    }

    public class AdministrationFactory
    {
        public static Administration GetInstance(ClientCredentials credentials)
        {
            return new Administration();
        }
    }
}
