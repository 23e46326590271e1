/*
 * Holds one history record of an action on a user account: the account, action and result ids, the
 * action date and a free text. Each setter moves a Clean entity to Dirty only when the value
 * really changes, and leaves New or any other status alone. Init fills every field without
 * touching the status, so whoever loads an entity must set its status afterwards. Insert passes
 * the entity to the manager given at construction, and that manager builds the data-layer
 * parameters.
 */
using System;

namespace Quariza.UAMS.BusinessLogic
{
	public class UserAccountHistory : BasePersistableBusinessEntity, IUserAccountHistory
	{
		private int m_UserAccountId;
		private int m_ActionId;
		private int m_ActionResultId;
		private DateTime m_ActionDate;
		private string m_Text;
		/// <summary>
		/// Receives the entity's Insert calls; the history manager passes itself here when it
		/// builds entities.
		/// </summary>
		private IUserAccountHistoryManager m_Manager = null;

		public UserAccountHistory(Quariza.Utils.IConfiguration configuration, IBusinessEntityFactory factory, IUserAccountHistoryManager manager) : base(configuration, factory)
		{
			m_Manager = manager;
		}

		public void Init(int id, int userAccountId, int actionId, int actionResultId, DateTime actionDate, string text)
		{
			// m_Id is inherited from the base entity and is set here directly, bypassing any
			// change tracking.
			m_Id = id;
			m_UserAccountId = userAccountId;
			m_ActionId = actionId;
			m_ActionResultId = actionResultId;
			m_ActionDate = actionDate;
			m_Text = text;
		}

		#region IUserAccountHistory Members

		public int UserAccountId
		{
			get{return m_UserAccountId;}
			set
			{
				if (value != m_UserAccountId)
				{
					m_UserAccountId = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
					{
						m_PersistanceStatus = PersistanceStatus.Dirty;
					}
				}
			}
		}

		public int ActionId
		{
			get{return m_ActionId;}
			set
			{
				if (value != m_ActionId)
				{
					m_ActionId = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
					{
						m_PersistanceStatus = PersistanceStatus.Dirty;
					}
				}
			}
		}

		public int ActionResultId
		{
			get{return m_ActionResultId;}
			set
			{
				if (value != m_ActionResultId)
				{
					m_ActionResultId = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
					{
						m_PersistanceStatus = PersistanceStatus.Dirty;
					}
				}
			}
		}
		
		public DateTime ActionDate
		{
			get{return m_ActionDate;}
			set
			{
				if (value != m_ActionDate)
				{
					m_ActionDate = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
					{
						m_PersistanceStatus = PersistanceStatus.Dirty;
					}
				}
			}
		}
		
		public string Text
		{
			get{return m_Text;}
			set 
			{
				// String.Compare treats null as lower than any string and two nulls as equal, so a
				// change from null to "" still counts as a change and marks the entity Dirty.
				if (String.Compare(m_Text, value)!=0)
				{
					m_Text = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
					{
						m_PersistanceStatus = PersistanceStatus.Dirty;
					}
				}
			}
		}

		#endregion

		#region IUPersistable Members

		/// <summary>
		/// The manager's Insert reads every property into named parameters, so all fields should be
		/// set before this runs.
		/// </summary>
		public override void Insert()
		{
			m_Manager.Insert(this);
		}

		#endregion
	}
}
