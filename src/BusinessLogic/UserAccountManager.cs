/*
 * Creates, loads and writes user account entities through the data manager that DataManagerFactory
 * returns for the UserAccount type. Entities map to named, typed parameters, and DataSet rows map
 * by column position into UserAccount.Init. Loaded accounts are marked Clean, while Create yields
 * a New account with a New question-answer collection. Some methods run inside a MethodTracer and
 * wrap any exception in a BusinessLogicLayerException with code Unexpected, which is traced, fired
 * and rethrown. The other methods let data-layer exceptions pass unchanged. A DBNull DisabledUntil
 * is read as 1 January 1800.
 */
using System;
using System.Diagnostics;

using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
	public class UserAccountManager : IUserAccountManager
	{
		/// <summary>
		/// One switch is shared by all instances. Its TraceError is true when the level is Error or
		/// higher, and the level comes from the application's diagnostics configuration under this
		/// name.
		/// </summary>
		private static TraceSwitch sm_TraceLevel = new TraceSwitch("BusinessLogicLayer", "Tracing switch for the Business Logic Layer");

		private IUserAccountDataManager m_DataManager;
		private Quariza.Utils.IConfiguration m_Configuration;

		public UserAccountManager(Quariza.Utils.IConfiguration configuration)
		{
			// A using block accepts a null resource, so when tracing is off no tracer is created
			// and nothing is disposed. The StackFrame captures this method for the tracer.
			using (Quariza.Utils.Diagnostics.MethodTracer tracer = sm_TraceLevel.TraceError ? new Quariza.Utils.Diagnostics.MethodTracer(this.GetType(), new StackFrame()) : null)
			{
				try
				{
					Quariza.UAMS.DataAccess.DataManagerFactory df = new Quariza.UAMS.DataAccess.DataManagerFactory(configuration);
					m_DataManager = (IUserAccountDataManager)df.CreateDataManager(DataManagerType.UserAccount);
					m_Configuration = configuration;
				}
				catch (Exception e)
				{
					// Every failure becomes the same Unexpected code, with the original exception
					// passed in as the inner cause.
					BusinessLogicLayerException be = new BusinessLogicLayerException(BLLErrorCode.Unexpected, e);
					if (tracer != null) tracer.TraceError(be);
					// FireOnError runs before the throw, so it happens even if a caller later
					// catches the exception.
					be.FireOnError();
					throw be;
				}
			}
		}

		#region IBusinessEntityFactory Members

		public IBusinessEntity Create()
		{
			using (Quariza.Utils.Diagnostics.MethodTracer tracer = sm_TraceLevel.TraceError ? new Quariza.Utils.Diagnostics.MethodTracer(this.GetType(), new StackFrame()) : null)
			{
				UserAccount userAccount = null;

				try
				{
					// This instance is passed both as the factory and as the account manager.
					userAccount = new UserAccount(m_Configuration, this, this);
					userAccount._SetPersistanceStatus(PersistanceStatus.New);

					// The answer collection is keyed to the account's Id as it stands now, before
					// any id is assigned. Marking it New, like the account, keeps later additions
					// from making it Dirty.
					userAccount.QuestionAnswers.Init(userAccount.Id);
					userAccount.QuestionAnswers._SetPersistanceStatus(PersistanceStatus.New);
				}
				catch (Exception e)
				{
					BusinessLogicLayerException be = new BusinessLogicLayerException(BLLErrorCode.Unexpected, e);
					if (tracer != null) tracer.TraceError(be);
					be.FireOnError();
					throw be;
				}

				return userAccount;
			}
		}

		#endregion

		#region IUserAccountManager Members

		public IUserAccount Find(int userAccountId)
		{
			return null;
		}

		public void Insert(IUserAccount userAccount)
		{
			using (Quariza.Utils.Diagnostics.MethodTracer tracer = sm_TraceLevel.TraceError ? new Quariza.Utils.Diagnostics.MethodTracer(this.GetType(), new StackFrame()) : null)
			{
				try
				{
					IDataManagerParameters dmParameters = new Quariza.UAMS.DataAccess.DataManagerParameters();

					// Insert and Update build the same seven parameters with the same names and
					// types. A change to one list usually needs the same change in the other.
					dmParameters.Add("Id", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccount.Id));
					dmParameters.Add("UserName", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.UserName));
					dmParameters.Add("DomainName", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.DomainName));
					dmParameters.Add("EmailAddress", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.EmailAddress));
					dmParameters.Add("IsEnabled", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Boolean), userAccount.IsEnabled));
					dmParameters.Add("IsActive", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Boolean), userAccount.IsActive));
					dmParameters.Add("DisabledUntil", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.DateTime), userAccount.DisabledUntil));

					m_DataManager.Insert(dmParameters);
				}
				catch (Exception e)
				{
					BusinessLogicLayerException be = new BusinessLogicLayerException(BLLErrorCode.Unexpected, e);
					if (tracer != null) tracer.TraceError(be);
					be.FireOnError();
					throw be;
				}
			}
		}

		public void Delete(int userAccountId)
		{
			// Unlike Insert, this method has no tracer and does not wrap exceptions.
			m_DataManager.Delete(userAccountId);
		}

		public void Update(IUserAccount userAccount)
		{
			IDataManagerParameters dmParameters = new Quariza.UAMS.DataAccess.DataManagerParameters();

			dmParameters.Add("Id", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccount.Id));
			dmParameters.Add("UserName", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.UserName));
			dmParameters.Add("DomainName", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.DomainName));
			dmParameters.Add("EmailAddress", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.String), userAccount.EmailAddress));
			dmParameters.Add("IsEnabled", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Boolean), userAccount.IsEnabled));
			dmParameters.Add("IsActive", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Boolean), userAccount.IsActive));
			dmParameters.Add("DisabledUntil", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.DateTime), userAccount.DisabledUntil));

			m_DataManager.Update(dmParameters);
		}

		public IUserAccount FindUserAccountByDomainAndName(string domain, string userName)
		{
			System.Data.DataSet ds;
			UserAccount userAccount;
			// Both managers are created before the row check, so they exist even when no account
			// is found.
			ds = m_DataManager.FindUserAccountByDomainAndName(domain, userName);
			IQuestionGroupsManager questionGroupsManager = new QuestionGroupsManager(m_Configuration);
			IQuestionAnswerManager questionAnswerManager = new QuestionAnswerManager(m_Configuration);

			if (ds.Tables[0].Rows.Count > 0)
			{
				userAccount = new UserAccount(m_Configuration, this);
				// Columns 0 to 6 map to id, user name, domain, email, enabled, active and
				// disabled-until. Only column 6 is checked for DBNull. Columns 0 to 5 must be
				// non-null, because they are cast directly.
				userAccount.Init((int)ds.Tables[0].Rows[0][0], (string)ds.Tables[0].Rows[0][1], (string)ds.Tables[0].Rows[0][2], (string)ds.Tables[0].Rows[0][3], (bool)ds.Tables[0].Rows[0][4], (bool)ds.Tables[0].Rows[0][5], (ds.Tables[0].Rows[0][6] == DBNull.Value ? new DateTime(1800, 1, 1) : (DateTime)ds.Tables[0].Rows[0][6]));
				// Set after Init so the account starts unchanged relative to the store.
				userAccount._SetPersistanceStatus(PersistanceStatus.Clean);

				questionGroupsManager.GetAllQuestionGroups();
				IQuestionAnswers questionAnswers = questionAnswerManager.GetQuestionsForUserAccount(userAccount.Id);
				if (questionAnswers != null)
				{
					// The collection is rebuilt from the loaded answers and only then marked
					// Clean, so the Add calls do not leave it looking changed.
					userAccount.QuestionAnswers.Init(userAccount.Id);
					foreach (IQuestionAnswer questionAnswer in questionAnswers)
					{
						userAccount.QuestionAnswers.Add(questionAnswer);
					}
					userAccount.QuestionAnswers._SetPersistanceStatus(PersistanceStatus.Clean);
				}
				else
				{
					// With no stored answers, the account gets an empty New collection, the same
					// state Create produces.
					userAccount.QuestionAnswers.Init(userAccount.Id);
					userAccount.QuestionAnswers._SetPersistanceStatus(PersistanceStatus.New);
				}

				return userAccount;
			}
			else
			{
				// A missing account is reported as null, not as an exception.
				return null;
			}
		}

		/// <summary>
		/// Writes only the enabled flag and the disabled-until date, and leaves the other account
		/// fields untouched.
		/// </summary>
		public void UpdateEnabled(int userAccountId, bool enabled, DateTime disabledUntil)
		{
			IDataManagerParameters dmParameters = new Quariza.UAMS.DataAccess.DataManagerParameters();

			dmParameters.Add("Id", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Int), userAccountId));
			dmParameters.Add("IsEnabled", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.Boolean), enabled));
			dmParameters.Add("DisabledUntil", new Quariza.UAMS.DataAccess.DataManagerParameter((DataManagerParameterType.DateTime), disabledUntil));

			m_DataManager.UpdateEnabled(dmParameters);
		}

		public void GetEnabled(int userAccountId, ref bool enabled, ref DateTime disabledUntil)
		{
			System.Data.DataSet ds;
			ds = m_DataManager.GetEnabled(userAccountId);

			// Defaults apply when no row exists. For example, a row holding false and DBNull
			// yields enabled false with 1 January 1800, while an empty table yields true with 1
			// January 1800.
			disabledUntil = new DateTime(1800, 1, 1);
			enabled = true;

			if (ds.Tables[0].Rows.Count > 0)
			{
				// Column 0 holds the enabled flag and column 1 the disabled-until date, and a
				// DBNull in either falls back to its default.
				enabled = (ds.Tables[0].Rows[0][0] == DBNull.Value ? true : (bool)ds.Tables[0].Rows[0][0]);
				disabledUntil = (ds.Tables[0].Rows[0][1] == DBNull.Value ? new DateTime(1800, 1, 1) : (DateTime)ds.Tables[0].Rows[0][1]);
			}
		}

		public int GetNumberOfRegisteredUserAccounts()
		{
			return m_DataManager.GetNumberOfRegisteredUserAccounts();
		}

		public int GetNumberOfActiveRegisteredUserAccounts()
		{
			return m_DataManager.GetNumberOfActiveRegisteredUserAccounts();
		}

		public IUserAccounts GetAllUserAccounts()
		{
			using (Quariza.Utils.Diagnostics.MethodTracer tracer = sm_TraceLevel.TraceError ? new Quariza.Utils.Diagnostics.MethodTracer(this.GetType(), new StackFrame()) : null)
			{
				// Starting with an empty collection means a null DataSet returns an empty,
				// non-null result.
				IUserAccounts userAccounts = new UserAccounts();

				try
				{
					System.Data.DataSet ds;
					ds = m_DataManager.GetAll();

					if (ds != null)
					{
						userAccounts = new UserAccounts();
						foreach (System.Data.DataRow row in ds.Tables[0].Rows)
						{
							// Loaded accounts use the three-argument constructor with false.
							// Create and FindUserAccountByDomainAndName use other constructor
							// forms.
							UserAccount userAccount = new UserAccount(m_Configuration, this, false);
							userAccount.Init((int)row[0], (string)row[1], (string)row[2], (string)row[3], (bool)row[4], (bool)row[5], (row[6] == DBNull.Value ? new DateTime(1800, 1, 1) : (DateTime)row[6]));
							userAccount._SetPersistanceStatus(PersistanceStatus.Clean);

							userAccounts.Add(userAccount);
						}
					}
				}
				catch (Exception e)
				{
					BusinessLogicLayerException be = new BusinessLogicLayerException(BLLErrorCode.Unexpected, e);
					if (tracer != null) tracer.TraceError(be);
					be.FireOnError();
					throw be;
				}

				return userAccounts;
			}

		}

		public IUserAccounts GetAllActiveUserAccounts()
		{
			// Unlike GetAllUserAccounts, this method returns null, not an empty collection, when
			// no rows come back. Callers must check for null.
			IUserAccounts userAccounts = null;

			System.Data.DataSet ds;
			ds = m_DataManager.GetAllActive();

			if (ds.Tables[0].Rows.Count > 0)
			{
				userAccounts = new UserAccounts();
				foreach (System.Data.DataRow row in ds.Tables[0].Rows)
				{
					UserAccount userAccount = new UserAccount(m_Configuration, this, false);
					userAccount.Init((int)row[0], (string)row[1], (string)row[2], (string)row[3], (bool)row[4], (bool)row[5], (row[6] == DBNull.Value ? new DateTime(1800, 1, 1) : (DateTime)row[6]));
					userAccount._SetPersistanceStatus(PersistanceStatus.Clean);

					userAccounts.Add(userAccount);
				}
			}

			return userAccounts;
		}

		public IUserAccounts GetAllInactiveUserAccounts()
		{
			// Returns null when no rows come back, the same as GetAllActiveUserAccounts.
			IUserAccounts userAccounts = null;

			System.Data.DataSet ds;
			ds = m_DataManager.GetAllInactive();

			if (ds.Tables[0].Rows.Count > 0)
			{
				userAccounts = new UserAccounts();
				foreach (System.Data.DataRow row in ds.Tables[0].Rows)
				{
					UserAccount userAccount = new UserAccount(m_Configuration, this, false);
					userAccount.Init((int)row[0], (string)row[1], (string)row[2], (string)row[3], (bool)row[4], (bool)row[5], (row[6] == DBNull.Value ? new DateTime(1800, 1, 1) : (DateTime)row[6]));
					userAccount._SetPersistanceStatus(PersistanceStatus.Clean);

					userAccounts.Add(userAccount);
				}
			}

			return userAccounts;

		}

		/// <summary>
		/// The work goes to a QuestionAnswerManager created for each call from the stored
		/// configuration.
		/// </summary>
		public void DeleteAnswersForUserAccount(int userAccountId)
		{
			IQuestionAnswerManager questionAnswerManager = new QuestionAnswerManager(m_Configuration);
			questionAnswerManager.DeleteAnswersForUserAccount(userAccountId);
		}

		public string GetDomainName()
		{
			// The domain name comes from a UserAccount built only from the configuration; that
			// account is never saved.
			UserAccount userAccount = new UserAccount(m_Configuration);
			return userAccount.GetDomainName();
		}

		public int GetNextId()
		{
			// Passes straight through to the data manager, with no tracing or wrapping.
			return m_DataManager.GetNextId();
		}

		#endregion
	}
}
