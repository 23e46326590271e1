// Stand-in for the Track-It help desk business objects (TrackIt.Core.BOM.HelpDesk), written for this project.
using System;
using System.Collections.Generic;
using TrackIt.Core.BOM.Administration;

namespace TrackIt.Core.BOM.HelpDesk
{
    public enum WorkOrderAction
    {
        Completed
    }

    /// <summary>
    /// A node of the work order type tree: a type, a subtype (Parent is a type) or a category
    /// (Parent is a subtype).
    /// </summary>
    public class WorkOrderType
    {
        internal WorkOrderType(int id, string name, WorkOrderType parent)
        {
            Id = id;
            Name = name;
            Parent = parent;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public WorkOrderType Parent { get; private set; }
    }

    public class WorkOrderStatus
    {
        internal WorkOrderStatus(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public abstract class WorkOrderNote
    {
        protected WorkOrderNote(string author)
        {
            Author = author;
        }

        public string Author { get; private set; }
        public string Text { get; set; }
    }

    public class TechnicianWorkOrderNote : WorkOrderNote
    {
        public TechnicianWorkOrderNote(string author) : base(author)
        {
        }
    }

    public class ResolutionWorkOrderNote : WorkOrderNote
    {
        public ResolutionWorkOrderNote(string author) : base(author)
        {
        }
    }

    public class WorkOrderRequestor
    {
        public User User { get; set; }
    }

    public class InvoiceLineItem
    {
        public double Hours { get; set; }
    }

    public class Invoice
    {
        private List<InvoiceLineItem> m_LineItems = new List<InvoiceLineItem> { new InvoiceLineItem() };

        public List<InvoiceLineItem> LineItems
        {
            get { return m_LineItems; }
        }
    }

    /// <summary>
    /// A work order. Id is 0 until the transaction that saved it commits. Status, ClosedDate,
    /// ClosedBy and Resolution are set by CloseIncident; Status stays null while it is open.
    /// </summary>
    public class Incident
    {
        private WorkOrderRequestor m_Requestor = new WorkOrderRequestor();
        private Invoice m_Invoice = new Invoice();
        private List<TechnicianWorkOrderNote> m_TechnicianNotes = new List<TechnicianWorkOrderNote>();

        public int Id { get; internal set; }
        public TechnicianInfo CreatedBy { get; set; }
        public TechnicianInfo AssignedTechnician { get; set; }
        public WorkOrderType Type { get; set; }
        public WorkOrderType SubType { get; set; }
        public WorkOrderType Category { get; set; }
        public Priority Priority { get; set; }
        public string Summary { get; set; }

        public WorkOrderRequestor Requestor
        {
            get { return m_Requestor; }
        }

        public Invoice Invoice
        {
            get { return m_Invoice; }
        }

        public List<TechnicianWorkOrderNote> TechnicianNotes
        {
            get { return m_TechnicianNotes; }
        }

        public WorkOrderStatus Status { get; internal set; }
        public DateTime ClosedDate { get; internal set; }
        public TechnicianInfo ClosedBy { get; internal set; }
        public ResolutionWorkOrderNote Resolution { get; internal set; }
    }
}
