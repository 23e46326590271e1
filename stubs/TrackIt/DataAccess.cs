// Stand-in for the Track-It data access layer (TrackIt.Core.DataAccess), written for this project.
// A DBSession collects the users and work orders saved during a transaction; CommitTransaction keeps
// them in the in-memory help desk (HelpDeskStore), gives each work order the next id and writes it to
// Console.Out as one line; RollbackTransaction drops them.
using System;
using System.Collections.Generic;
using System.Globalization;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.BOM.HelpDesk;
using TrackIt.Core.Security;

namespace TrackIt.Core.DataAccess
{
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string message) : base(message)
        {
        }
    }

    public class DBSession : IDisposable
    {
        private ClientCredentials m_Credentials;
        private List<Incident> m_PendingWorkOrders = new List<Incident>();
        private List<User> m_PendingUsers = new List<User>();

        private DBSession(ClientCredentials credentials)
        {
            m_Credentials = credentials;
        }

        public static DBSession OpenNew(ClientCredentials credentials)
        {
            return new DBSession(credentials);
        }

        public ClientCredentials Credentials
        {
            get { return m_Credentials; }
        }

        internal List<User> PendingUsers
        {
            get { return m_PendingUsers; }
        }

        public DBSession Connect()
        {
            return this;
        }

        public void BeginTransaction()
        {
            m_PendingWorkOrders.Clear();
            m_PendingUsers.Clear();
        }

        public void BeginAutoLogActivity(WorkOrderAction action)
        {
        }

        public void EndAutoLogActivity()
        {
        }

        public void SaveChanges()
        {
        }

        internal void Persist(Incident workOrder)
        {
            if (!m_PendingWorkOrders.Contains(workOrder))
                m_PendingWorkOrders.Add(workOrder);
        }

        internal void Persist(User user)
        {
            if (!m_PendingUsers.Contains(user))
                m_PendingUsers.Add(user);
        }

        public void CommitTransaction()
        {
            lock (HelpDeskStore.Lock)
            {
                HelpDeskStore.Users.AddRange(m_PendingUsers);
                foreach (Incident workOrder in m_PendingWorkOrders)
                {
                    HelpDeskStore.WorkOrders.Add(workOrder);
                    workOrder.Id = HelpDeskStore.WorkOrders.Count;
                    Console.Out.WriteLine(Describe(workOrder));
                }
            }
            m_PendingWorkOrders.Clear();
            m_PendingUsers.Clear();
        }

        public void RollbackTransaction()
        {
            m_PendingWorkOrders.Clear();
            m_PendingUsers.Clear();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// WORKORDER id=1 | summary=.. | requestor=.. | technician=.. | type=Type/SubType/Category |
        /// priority=.. | notes=.. | hours=.. | resolution=.. | closed (or open), on one line.
        /// </summary>
        private static string Describe(Incident wo)
        {
            return "WORKORDER id=" + wo.Id
                + " | summary=" + OneLine(wo.Summary)
                + " | requestor=" + (wo.Requestor.User != null ? OneLine(wo.Requestor.User.FullName) : "")
                + " | technician=" + (wo.AssignedTechnician != null ? wo.AssignedTechnician.Name : "")
                + " | type=" + NameOf(wo.Type) + "/" + NameOf(wo.SubType) + "/" + NameOf(wo.Category)
                + " | priority=" + (wo.Priority != null ? wo.Priority.Name : "")
                + " | notes=" + OneLine(String.Join("; ", wo.TechnicianNotes.ConvertAll(n => n.Text)))
                + " | hours=" + wo.Invoice.LineItems[0].Hours.ToString(CultureInfo.InvariantCulture)
                + " | resolution=" + (wo.Resolution != null ? OneLine(wo.Resolution.Text) : "")
                + " | " + (wo.Status != null ? "closed" : "open");
        }

        private static string NameOf(WorkOrderType type)
        {
            return type != null ? type.Name : "";
        }

        /// <summary>
        /// Line breaks become the two characters \n so that a work order stays on one line.
        /// </summary>
        private static string OneLine(string text)
        {
            return text == null ? "" : text.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }
    }

    public class DataAccessor : IDisposable
    {
        internal DataAccessor()
        {
        }

        public DateTime ToStoredDateTime(DateTime dateTime)
        {
            return dateTime;
        }

        public void Dispose()
        {
        }
    }

    public class DataAccessFactory
    {
        public static DataAccessor GetInstance()
        {
            return new DataAccessor();
        }
    }
}
