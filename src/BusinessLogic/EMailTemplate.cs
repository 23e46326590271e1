/*
 * Holds one e-mail template's fields (recipient, subject, message, mail system, account event,
 * event status and an active flag) and tracks whether they have changed since loading. A setter
 * that changes a value moves a Clean template to Dirty. Save then turns Dirty into a call to the
 * owning manager's Update. Init fills the fields without touching the status, so a loader calls
 * Init and then _SetPersistanceStatus(Clean), as EMailTemplateManager does.
 */
using System;
using Quariza.UAMS;

namespace Quariza.UAMS.BusinessLogic
{
	public class EMailTemplate :
		IEMailTemplate
	{
		public EMailTemplate(IEMailTemplateManager manager)
		{
			m_Manager = manager;
		}


		/* IEMailTemplate Members */
		public string EMailSystem
		{
			get
			{
				return m_EMailSystem;
			}
			set
			{
				// Only a real change counts: setting the same value leaves the status alone, and
				// so does any change while the status is New or already Dirty. The other setters
				// follow the same rule.
				if(value != m_EMailSystem)
				{
					m_EMailSystem = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Recipient
		{
			get
			{
				return m_Recipient;
			}
			set
			{
				if(value != m_Recipient)
				{
					m_Recipient = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Subject
		{
			get
			{
				return m_Subject;
			}
			set
			{
				if(value != m_Subject)
				{
					m_Subject = value;

					if(m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string Message
		{
			get
			{
				return m_Message;
			}
			set
			{
				if(value != m_Message)
				{
					m_Message = value;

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
		/// Writes through the manager whatever the current status is; Save is the path that checks
		/// the status first.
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
			// New leads to Insert and Dirty to Update; Clean, or any other status, writes nothing.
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
		public void Init(string recipient, string subject, string message, string eMailSystem, string userAccountEvent, string eventStatus, bool active)
		{
			// Assigns the fields directly rather than through the setters, so loading never marks
			// the template Dirty.
			m_Recipient = recipient;
			m_Subject = subject;
			m_Message = message;
			m_EMailSystem = eMailSystem;
			m_UserAccountEvent = userAccountEvent;
			m_EventStatus = eventStatus;
			m_Active = active;
		}
		public void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
		{
			// The only time this method should
			// set the status to dirty is
			// if it currently is clean.
			if(persistanceStatus == PersistanceStatus.Dirty)
			{
				// Keeps a New template New, so a later Save still inserts rather than updates it.
				if(m_PersistanceStatus == PersistanceStatus.Clean)
					m_PersistanceStatus = persistanceStatus;
			}
			// otherwise...
			else
				m_PersistanceStatus = persistanceStatus;
		}


		// Member Variables
		protected PersistanceStatus m_PersistanceStatus;

		string m_EMailSystem;
		string m_Recipient;
		string m_Subject;
		string m_Message;
		string m_UserAccountEvent;
		string m_EventStatus;
		bool m_Active;

		/// <summary>
		/// The manager that Update hands this template to; set once, by the constructor.
		/// </summary>
		IEMailTemplateManager m_Manager;
	}
}
