// Stand-in for the Track-It help desk business layer (TrackIt.Business.HelpDesk), written for this project.
// Answers from the in-memory help desk (HelpDeskStore); work orders are saved through the DBSession.
using System;
using System.Collections.Generic;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.BOM.HelpDesk;
using TrackIt.Core.DataAccess;
using TrackIt.Core.Security;

namespace TrackIt.Business.HelpDesk
{
    public class HelpDesk : IDisposable
    {
        private static readonly WorkOrderStatus sm_ClosedStatus = new WorkOrderStatus("Closed");

        internal HelpDesk()
        {
        }

        /// <summary>
        /// The top-level type with this name, or null.
        /// </summary>
        public WorkOrderType GetWorkOrderType(DBSession session, string name)
        {
            return HelpDeskStore.WorkOrderTypes.Find(t => t.Parent == null && HelpDeskStore.NameEquals(t.Name, name));
        }

        public WorkOrderType GetWorkOrderTypeInfo(DBSession session, int id)
        {
            return HelpDeskStore.WorkOrderTypes.Find(t => t.Id == id);
        }

        /// <summary>
        /// The children of parent with this name, or null when there are none.
        /// </summary>
        public WorkOrderType[] FindWorkOrderTypesByNameAndParent(DBSession session, string name, WorkOrderType parent)
        {
            return FindWorkOrderTypesByNameAndParent(session, name, new WorkOrderType[] { parent });
        }

        /// <summary>
        /// The children of any of parents with this name, or null when there are none.
        /// </summary>
        public WorkOrderType[] FindWorkOrderTypesByNameAndParent(DBSession session, string name, WorkOrderType[] parents)
        {
            List<WorkOrderType> found = HelpDeskStore.WorkOrderTypes.FindAll(t => t.Parent != null && Array.IndexOf(parents, t.Parent) >= 0 && HelpDeskStore.NameEquals(t.Name, name));
            return found.Count > 0 ? found.ToArray() : null;
        }

        public void HandleWorkOrderRequestorChanged(DBSession session, Incident workOrder)
        {
        }

        public void PersistWorkOrder(DBSession session, Incident workOrder)
        {
            session.Persist(workOrder);
        }

        /// <summary>
        /// Billing is not modelled; the hours stay on the invoice line.
        /// </summary>
        public void CalculateBilling(DBSession session, Incident workOrder)
        {
        }

        public WorkOrderStatus GetClosedWorkOrderStatus(DBSession session)
        {
            return sm_ClosedStatus;
        }

        public void CloseIncident(DBSession session, Incident workOrder, WorkOrderStatus status, DateTime closeDateTime, TechnicianInfo technician, ResolutionWorkOrderNote resolution)
        {
            workOrder.Status = status;
            workOrder.ClosedDate = closeDateTime;
            workOrder.ClosedBy = technician;
            workOrder.Resolution = resolution;
        }

        public void Dispose()
        {
        }
    }

    public class HelpDeskFactory
    {
        public static HelpDesk GetInstance(ClientCredentials credentials)
        {
            return new HelpDesk();
        }
    }
}
