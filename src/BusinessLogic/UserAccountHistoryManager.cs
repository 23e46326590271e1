/*
 * Creates, loads and writes user account history entities through the data manager that
 * DataManagerFactory returns for the UserAccountHistory type. RecordUserAccountAction takes a New
 * entity from Create, fills it with a UTC timestamp and calls Save on it. The entity's Insert
 * override then hands it back to this manager's Insert, which turns each field into a typed, named
 * parameter. Loaded entries are built from the first row of a DataSet and marked Clean. Counting
 * and bulk deletion pass straight through to the data manager.
 */
using System;

using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
	public class UserAccountHistoryManager : IUserAccountHistoryManager
	{
		private IUserAccountHistoryDataManager m_DataManager;
		private Quariza.Utils.IConfiguration m_Configuration;

		public UserAccountHistoryManager(Quariza.Utils.IConfiguration configuration)
		{
			Quariza.UAMS.DataAccess.DataManagerFactory df = new Quariza.UAMS.DataAccess.DataManagerFactory(configuration);
			m_DataManager = (IUserAccountHistoryDataManager)df.CreateDataManager(DataManagerType.UserAccountHistory);
			m_Configuration = configuration;
		}

		#region IBusinessEntityFactory Members

		public IBusinessEntity Create()
		{
			// This instance is passed both as the factory and as the history manager, so the
			// entity's Insert calls back into this object.
			UserAccountHistory userAccountHistory = new UserAccountHistory(m_Configuration, this, this);
			// Marking the entity New keeps its setters from turning it Dirty, because they change
			// the status only from Clean.
			userAccountHistory._SetPersistanceStatus(PersistanceStatus.New);
			return userAccountHistory;
		}

		#endregion

		#region IUserAccountHistoryManager Members

		public IUserAccountHistory Find(int userAccountHistoryId)
		{
			return null;
		}

		public void Insert(IUserAccountHistory userAccountHistory)
		{
			IDataManagerParameters dmParameters = new Quariza.UAMS.DataAccess.DataManagerParameters();

			// The Id is sent exactly as the entity holds it, and no new one is fetched here;
			// GetNextId is a separate call.
			dmParameters.Add("Id", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccountHistory.Id));
			dmParameters.Add("UserAccountId", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccountHistory.UserAccountId));
			dmParameters.Add("ActionId", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccountHistory.ActionId));
			dmParameters.Add("ActionResultId", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccountHistory.ActionResultId));
			dmParameters.Add("ActionDate", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.DateTime), userAccountHistory.ActionDate));
			dmParameters.Add("Text", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccountHistory.Text));

			m_DataManager.Insert(dmParameters);
		}

		public void Delete(int userAccountHistoryId)
		{
		}

		public void Update(IUserAccountHistory userAccountHistory)
		{
		}


		public IUserAccountHistory GetLatestUserAccountHistoryEntry(int userAccountId, int actionId, int actionResultId)
		{
			UserAccountHistory userAccountHistory = null;

			System.Data.DataSet ds;
			ds = m_DataManager.GetLatestHistoryEntry(userAccountId, actionId, actionResultId);

			// Only the first row is read, and with no rows the method returns null. Columns are
			// taken by position: id, account id, action id, result id, date, text. Only the text
			// may be DBNull, and it becomes an empty string.
			if (ds.Tables[0].Rows.Count > 0)
			{
				userAccountHistory = new UserAccountHistory(m_Configuration, this, this);
				userAccountHistory.Init((int)ds.Tables[0].Rows[0][0], (int)ds.Tables[0].Rows[0][1], (int)ds.Tables[0].Rows[0][2], (int)ds.Tables[0].Rows[0][3], (DateTime)ds.Tables[0].Rows[0][4], (ds.Tables[0].Rows[0][5] == DBNull.Value ? "" : (string)ds.Tables[0].Rows[0][5]));
				// Clean is set after Init because Init leaves the status alone; any later property
				// change will then mark the entry Dirty.
				userAccountHistory._SetPersistanceStatus(PersistanceStatus.Clean);
			}

			return userAccountHistory;
		}

		public int GetHistoryEntryCount(int userAccountId, int actionId, int actionResultId, DateTime lowerTimeBoundary)
		{
			// Passes the arguments through unchanged; lowerTimeBoundary is handed on as given.
			return m_DataManager.GetHistoryEntryCount(userAccountId, actionId, actionResultId, lowerTimeBoundary);
		}

		public void CleanUserAccountHistory(int userAccountId, int actionId, int actionResultId)
		{
			m_DataManager.DeleteAll(userAccountId, actionId, actionResultId);
		}


		public void RecordUserAccountAction(int userAccountId, int actionId, int actionResultId, string text)
		{
			// Create returns IBusinessEntity; the cast relies on Create building a
			// UserAccountHistory.
			IUserAccountHistory userAccountHistory = (IUserAccountHistory)this.Create();
			userAccountHistory.UserAccountId = userAccountId;
			userAccountHistory.ActionId = actionId;
			userAccountHistory.ActionResultId = actionResultId;
			userAccountHistory.Text = text;
			// The timestamp is stored in UTC: a local time of 14:00 at UTC+2 is recorded as 12:00.
			userAccountHistory.ActionDate = System.DateTime.Now.ToUniversalTime();
			userAccountHistory.Save();
		}

		public int GetNextId()
		{
			return m_DataManager.GetNextId();
		}

		#endregion
	}
}
