/*
 * Holds one work-order template's fields in memory and tracks whether they have changed since
 * loading. Each property setter stores a new value and moves the status from Clean to Dirty,
 * leaving any other status as it is. Init fills every field without touching the status, so a
 * loader must call Init and then _SetPersistanceStatus(Clean). Save chooses an action from the
 * status: Dirty goes to Update, which hands this object to the manager given at construction, and
 * New goes to Insert.
 */
using System;
using System.Diagnostics;
using Quariza.Utils;
using Quariza.Utils.Diagnostics;
using Quariza.UAMS;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// The constructor never sets the status, so it starts as Invalid, the enum's zero value. Until
	/// a caller sets it, the setters never mark the template Dirty and Save does nothing.
	/// </summary>
	public class WorkOrderTemplate :
		IWorkOrderTemplate
	{
        private static TraceSwitch sm_TraceLevel =
           new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");

		/// <summary>
		/// Update forwards this object to the stored manager, so the manager must be the one able
		/// to write the template back.
		/// </summary>
		public WorkOrderTemplate(IWorkOrderTemplateManager manager)
		{
			m_Manager = manager;
		}


		/* IWorkOrderTemplate Members */
		public string Requestor
		{
			get
			{
				return m_Requestor;
			}
			set
			{
				// Comparing first means that assigning an equal value leaves a Clean template
				// Clean. For strings, != compares contents, so an equal copy counts as unchanged.
				if(value != m_Requestor)
				{
					m_Requestor = value;

					// Only Clean becomes Dirty. A New template stays New so that Save still routes
					// it to Insert, and Invalid or Old are left alone.
					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string RequestorFallback
		{
			get
			{
				return m_RequestorFallback;
			}
			set
			{
				if(value != m_RequestorFallback)
				{
					m_RequestorFallback = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string AssignedTechnician
		{
			get
			{
				return m_AssignedTechnician;
			}
			set
			{
				if(value != m_AssignedTechnician)
				{
					m_AssignedTechnician = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Priority
		{
			get
			{
				return m_Priority;
			}
			set
			{
				if(value != m_Priority)
				{
					m_Priority = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				if(value != m_Type)
				{
					m_Type = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string SubType
		{
			get
			{
				return m_SubType;
			}
			set
			{
				if(value != m_SubType)
				{
					m_SubType = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Category
		{
			get
			{
				return m_Category;
			}
			set
			{
				if(value != m_Category)
				{
					m_Category = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Summary
		{
			get
			{
				return m_Summary;
			}
			set
			{
				if(value != m_Summary)
				{
					m_Summary = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				if(value != m_Description)
				{
					m_Description = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public double Hours
		{
			get
			{
				return m_Hours;
			}
			set
			{
				// Because != on doubles treats NaN as unequal to itself, assigning NaN always
				// counts as a change and marks a Clean template Dirty.
				if(value != m_Hours)
				{
					m_Hours = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Resolution
		{
			get
			{
				return m_Resolution;
			}
			set
			{
				if(value != m_Resolution)
				{
					m_Resolution = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string UserAccountEvent
		{
			get
			{
				return m_UserAccountEvent;
			}
			set
			{
				if(value != m_UserAccountEvent)
				{
					m_UserAccountEvent = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string EventStatus
		{
			get
			{
				return m_EventStatus;
			}
			set
			{
				if(value != m_EventStatus)
				{
					m_EventStatus = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public bool Active
		{
			get
			{
				return m_Active;
			}
			set
			{
				if(value != m_Active)
				{
					m_Active = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}
		/// <summary>
		/// Sends the current values through the manager. The status is not reset to Clean
		/// afterwards, so a later Save on the same object calls Update again.
		/// </summary>
		public void Update()
		{
			m_Manager.Update( this );
		}


		/* IPersistable Members */
		public PersistanceStatus PersistanceStatus
		{
			get
			{
				return m_PersistanceStatus;
			}
		}
		public void Save()
		{
			// Clean, Invalid and Old match no case, so Save on an unchanged template does nothing.
			switch(m_PersistanceStatus)
			{
				case PersistanceStatus.New:
					Insert();
					break;

				case PersistanceStatus.Dirty:
					Update();
					break;
			}
		}
		public void Remove()
		{
		}
		public void Insert()
		{
		}
		public void Delete()
		{
		}


		/* Class Methods */
		public void Init(string Requestor, string AssignedTechnician, string Priority, string Type, string SubType, string Category, string Summary, string Description, double Hours, string Resolution, string userAccountEvent, string eventStatus, bool activeFlag, string RequestorFallback)
		{
			// Fields are assigned directly, bypassing the setters, so the status is unchanged.
			// RequestorFallback comes last in the parameter list, which matches the column order
			// the manager reads.
			m_Requestor = Requestor;
			m_AssignedTechnician = AssignedTechnician;
			m_Priority = Priority;
			m_Type = Type;
			m_SubType = SubType;
			m_Category = Category;
			m_Summary = Summary;
			m_Description = Description;
			m_Resolution = Resolution;
			m_Hours = Hours;
			m_Active = activeFlag;

			m_RequestorFallback = RequestorFallback;
			m_UserAccountEvent = userAccountEvent;
			m_EventStatus = eventStatus;
		}
		public void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
		{
			// The only time this method should
			// set the status to dirty is
			// if it currently is clean.
			if(persistanceStatus == PersistanceStatus.Dirty)
			{
				// For example, Clean plus a Dirty request gives Dirty, while New plus a Dirty
				// request stays New. A Clean or New request is applied whatever the current
				// status.
				if(m_PersistanceStatus == PersistanceStatus.Clean)
					m_PersistanceStatus = persistanceStatus;
			}
			// otherwise...
			else
				m_PersistanceStatus = persistanceStatus;
		}


		// Member Variables
		protected PersistanceStatus m_PersistanceStatus;

		string m_Requestor;
		string m_RequestorFallback;
		string m_AssignedTechnician;
		string m_Priority;
		string m_Type;
		string m_SubType;
		string m_Category;
		string m_Summary;
		string m_Description;
		string m_Resolution;
		double m_Hours;
		bool m_Active;
		string m_UserAccountEvent;
		string m_EventStatus;

		/// <summary>
		/// Set only in the constructor and used only by Update.
		/// </summary>
		IWorkOrderTemplateManager m_Manager;
	}
}
