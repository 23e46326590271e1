// Stand-in for the Track-It help desk database, written for this project: a small help desk kept in
// memory and loaded once, on first use, from TrackItHelpDesk.txt beside TrackIt.dll (format at the
// top of that file).
using System;
using System.Collections.Generic;
using System.IO;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.BOM.HelpDesk;

namespace TrackIt.Core.DataAccess
{
    internal static class HelpDeskStore
    {
        internal const string FileName = "TrackItHelpDesk.txt";

        /// <summary>
        /// Guards Users and WorkOrders, the only lists that change after loading.
        /// </summary>
        internal static readonly object Lock = new object();
        internal static readonly List<TechnicianInfo> Technicians = new List<TechnicianInfo>();
        internal static readonly List<WorkOrderType> WorkOrderTypes = new List<WorkOrderType>();
        internal static readonly List<Priority> Priorities = new List<Priority>();
        internal static readonly List<User> Users = new List<User>();
        internal static readonly List<Incident> WorkOrders = new List<Incident>();

        static HelpDeskStore()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(HelpDeskStore).Assembly.Location), FileName);
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                    continue;
                string[] fields = text.Split('|');
                for (int i = 0; i < fields.Length; i++)
                    fields[i] = fields[i].Trim();

                switch (fields[0])
                {
                    case "technician":
                        Technicians.Add(new TechnicianInfo(Technicians.Count + 1, fields[1]));
                        break;
                    case "type":
                        WorkOrderTypes.Add(new WorkOrderType(WorkOrderTypes.Count + 1, fields[1], null));
                        break;
                    case "subtype":
                        WorkOrderTypes.Add(new WorkOrderType(WorkOrderTypes.Count + 1, fields[2], FindType(fields[1], null, line)));
                        break;
                    case "category":
                        string[] parentPath = fields[1].Split('/');
                        WorkOrderType parentType = FindType(parentPath[0].Trim(), null, line);
                        WorkOrderTypes.Add(new WorkOrderType(WorkOrderTypes.Count + 1, fields[2], FindType(parentPath[1].Trim(), parentType, line)));
                        break;
                    case "priority":
                        Priorities.Add(new Priority(Priorities.Count + 1, fields[1]));
                        break;
                    case "user":
                        Users.Add(new User { FullName = fields[1], SID = fields[2] });
                        break;
                    default:
                        throw new FormatException("Unknown record in " + path + ": " + line);
                }
            }
        }

        internal static bool NameEquals(string a, string b)
        {
            return String.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static WorkOrderType FindType(string name, WorkOrderType parent, string line)
        {
            WorkOrderType type = WorkOrderTypes.Find(t => t.Parent == parent && NameEquals(t.Name, name));
            if (type == null)
                throw new FormatException("Unknown parent type in " + FileName + ": " + line);
            return type;
        }

        /// <summary>
        /// Looks among the users this session created but has not committed, then among the kept ones.
        /// </summary>
        internal static User FindUser(DBSession session, Predicate<User> match)
        {
            User user = session.PendingUsers.Find(match);
            if (user != null)
                return user;
            lock (Lock)
            {
                return Users.Find(match);
            }
        }
    }
}
