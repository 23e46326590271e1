/*
 * Represents one user account as a persistable business entity and carries out self-service
 * actions on it: challenge-question authentication, password reset, unlock and registration saves.
 * Directory-side calls such as SID lookup, password reset, unlock, lock checks and e-mail go
 * through one remote account manager reached over .NET Remoting. Enabled state and answers persist
 * through the per-instance IUserAccountManager. A shared history manager records events, which are
 * counted within time windows to enforce challenge and reset limits. Static state is filled by the
 * first StaticInit run and shared by every instance. Password reset, unlock, question-answer
 * authentication and registration changes notify per-instance listeners first, then class-wide
 * ones.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting;

using Quariza.AccountManagement;
using Quariza.Utils;
using Quariza.Utils.Diagnostics;
using Quariza.UAMS;

namespace Quariza.UAMS.BusinessLogic
{
	/// <summary>
	/// Setters share one change-tracking rule: a real change moves a Clean entity to Dirty and
	/// leaves New untouched, so Save still treats a new account as a registration.
	/// </summary>
	public class UserAccount : BasePersistableBusinessEntity , IUserAccount
	{
		/// <summary>
		/// Init static configuration variables such as classes and listeners
		/// </summary>
		static private bool sm_Configured = false;
		/// <summary>
		/// Remote proxy shared by all instances. It is null until a StaticInit run has completed,
		/// so every remote-backed member needs that to have happened in the process.
		/// </summary>
		static private AccountManagerController sm_AccountManager = null;
        /// <summary>
        /// Class-wide subscribers created from configuration. The list is also the lock object that
        /// guards StaticInit, so it must stay non-null and never be reassigned.
        /// </summary>
        static private ArrayList sm_Listeners = new ArrayList();
        /// <summary>
        /// Shared event store. Save checks it for null, while the authentication and reset paths
        /// call it directly.
        /// </summary>
        static private IUserAccountHistoryManager sm_UserAccountHistoryManager = null;
        /// <summary>
        /// Each public method creates a MethodTracer only when this switch is at Error level or
        /// higher. Otherwise the tracer is null, and every trace call on it is guarded by a null
        /// check.
        /// </summary>
        static private TraceSwitch sm_TraceLevel = new TraceSwitch("BusinessLogicLayer","Tracing switch for the Business Logic Layer");

		/// <summary>
		/// Setup instance variables 
		/// </summary>
        private string m_DomainName;
        private string m_UserName;
        private string m_EmailAddress;
        private IQuestionAnswers m_QuestionAnswers;
        private IQuestionGroups m_QuestionGroups;
        private IUserAccountManager m_Manager;
        /// <summary>
        /// The three status fields hold the outcome of the most recent call on this instance only.
        /// They are not persisted and keep the enum default until the matching action runs.
        /// </summary>
        private PasswordResetStatus m_LastPasswordResetStatus;
        private AuthenticateStatus m_LastAuthenticateStatus;
        private AccountUnlockStatus m_LastAccountUnlockStatus;
        private bool m_IsEnabled;
        private bool m_IsActive;
        /// <summary>
        /// Lockout end time in UTC as written by the policy checks. It holds 1800-01-01 whenever
        /// the account counts as enabled.
        /// </summary>
        private DateTime m_DisabledUntil;
        /// <summary>
        /// Subscribers added through RegisterSubscriber. They are notified before the class-wide
        /// ones.
        /// </summary>
        private ArrayList m_Listeners = new ArrayList();
        /// <summary>
        /// SID and full name are fetched lazily from the remote manager on first read and then
        /// cached; null means not fetched yet.
        /// </summary>
        private string m_SID;
        private string m_FullName;

		/// <summary>
        /// The constructor reads the config file information to initialise the class
		/// </summary>
		public UserAccount(IConfiguration configuration) : base(configuration)
		{
            // Init instance variables
            InstanceInit();
			// Init static variables
			StaticInit();
		}

        /// <summary>
        /// This overload and the factory one call Init on the answers with m_Id as it stands after
        /// the base constructor, before Init(int, ...) can supply a loaded id. The
        /// configuration-only constructor leaves m_Manager null and does not initialise the answers
        /// with an id.
        /// </summary>
        public UserAccount(IConfiguration configuration, IUserAccountManager manager) : base(configuration)
		{
            m_Manager = manager;
            // Init instance variables
            InstanceInit();
			// Init static variables
			StaticInit();
            //Init answers
            m_QuestionAnswers.Init(m_Id);
		}

        /// <summary>
        /// Passing false skips StaticInit, so the shared proxy, history manager and class listeners
        /// stay as they are. If no other account has configured them yet, they remain null.
        /// </summary>
        public UserAccount(IConfiguration configuration, IUserAccountManager manager, bool DoStaticConfigure) : base(configuration)
		{
            m_Manager = manager;
            // Init instance variables
            InstanceInit();
			// Init static variables
			if (DoStaticConfigure)
			{
				StaticInit();
			}
            //Init answers
            m_QuestionAnswers.Init(m_Id);
		}

        /// <summary>
        /// Constructor used by the BusinessEntityFactory.
        /// </summary>
        public UserAccount(IConfiguration configuration, IBusinessEntityFactory factory, IUserAccountManager manager) : base(configuration, factory)
		{
            m_Manager = manager;
            // Init instance variables
            InstanceInit();
            // Init static variables
            StaticInit();
            //Init answers
            m_QuestionAnswers.Init(m_Id);
        }

        /// <summary>
        /// Initialise instance variables not dependant upon the config file
        /// </summary>
        private void InstanceInit()
        {
            // Empty strings rather than null, so ToString and the String.Compare in the setters
            // work before Init is called.
            m_DomainName = "";
            m_UserName = "";
            m_EmailAddress = "";
            m_IsEnabled = true;
            m_IsActive = true;
            // The 1800-01-01 date is the value the class stores whenever no lockout applies.
            m_DisabledUntil = new DateTime(1800, 1, 1);
            // Answers are built from configuration alone; the constructors that receive a manager
            // call Init on them afterwards.
            m_QuestionAnswers = new QuestionAnswers(m_Configuration);
            m_QuestionGroups = new QuestionGroups();
        }

		/// <summary>
		///  Initialise static variables that depend on the config file 
		/// </summary>
        private void StaticInit()
		{
			// Initialises the static class data once, also when accounts are constructed concurrently
			lock (sm_Listeners)
			if (!sm_Configured)
			{
				// Get listeners
                UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/Listeners");
                // Each entry must be a ListenerConfig; any other object throws
                // InvalidCastException out of the constructor.
                ArrayList myList = userAccountConfig.GetListeners();
                foreach (Object myObject in myList)
				{
					string listenerAssembly = ((ListenerConfig)myObject).Assembly;
					string listenerType = ((ListenerConfig)myObject).Type;
					// An entry missing either the assembly name or the type name is skipped
					// without error.
					if ((listenerAssembly.Length > 0) && (listenerType.Length > 0))
					{
						// GetType with throwOnError true and ignoreCase false throws if the type
						// name does not match exactly. That exception escapes the constructor.
						Assembly listenerAssemblyInformation = Assembly.Load(listenerAssembly);
						Type listenerClass = listenerAssemblyInformation.GetType(listenerType, true, false);
						// Get subscriber class
                        Object[] args = new Object[1] { m_Configuration };
						// The listener type needs a public constructor accepting the configuration
						// object as its single argument. The cast below throws if the type does
						// not implement IUserAccountSubscriber.
						Object listener = Activator.CreateInstance(listenerClass, args);
						RegisterClassSubscriber((IUserAccountSubscriber)listener,0);
					}
				}
				// Get reference to remote account manager
                UserAccountConfig config = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/AccountManager");
                string accountManagerProtocol = config.AccountManagerProtocol;
                string accountManagerServer = config.AccountManagerServer;
                string accountManagerPort = config.AccountManagerPort;
				// Applies the remoting settings from the same configuration file before the proxy
				// is created.
				RemotingConfiguration.Configure(m_Configuration.Path, false); 
				Type accountServer = typeof(AccountManagerController);
                sm_AccountManager = (AccountManagerController)RemotingServices.Connect(accountServer, accountManagerProtocol + "://" + accountManagerServer + ":" + accountManagerPort + "/AccountManager");
                sm_UserAccountHistoryManager = new UserAccountHistoryManager(m_Configuration);
				// Set last, so an exception anywhere above leaves the flag false and the next
				// StaticInit call tries the whole configuration again.
				sm_Configured = true;
			}
		}

        /// <summary>
        /// Used for creating a UserAccount Business Entity for the specified UserAccount
        /// when loading from the database.
        /// </summary>
        public void Init(int id, string domainName, string userName, string emailAddress, bool IsEnabled, bool IsActive, DateTime DisabledUntil)
        {
            // Assigns fields directly without touching the persistence status, so loading from the
            // database does not mark the entity Dirty. The cached SID and full name are not reset.
            m_Id = id;
            m_DomainName = domainName;
            m_UserName = userName;
            m_EmailAddress = emailAddress;
            m_IsEnabled = IsEnabled;
            m_IsActive = IsActive;
            m_DisabledUntil = DisabledUntil;
        }

		public override string ToString()
		{
            if (m_DomainName.Length > 0)
                return m_DomainName + @"\" + m_UserName;
            return m_UserName;
		}

		public string DomainName
		{
			get
			{
                return m_DomainName;
			}
			set
			{
                // String.Compare is case-sensitive, so changing only letter case still counts as a
                // change. A null value compares as different from an empty string.
                if (String.Compare(value, m_DomainName) != 0)
				{
                    m_DomainName = value;
                    // Only Clean moves to Dirty; a New entity stays New so Save registers it
                    // rather than updating it.
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string EmailAddress
		{
			get
			{
                return m_EmailAddress;
			}
			set
			{
				if (String.Compare(value, m_EmailAddress) != 0)
				{
                    m_EmailAddress = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string UserName
		{
			get
			{
				return m_UserName;
			}
			set
			{
				if (String.Compare(value, m_UserName) != 0)
				{
					m_UserName = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public string SID
		{
			get
			{
				if (m_SID == null)
				{
					// Set to empty before the remote call. If the call throws, the field stays
					// empty and later reads return the empty string without asking again.
					m_SID = "";
					m_SID = sm_AccountManager.GetUserSID(m_DomainName, m_UserName);
				}
				return m_SID;
			}
		}

		public string FullName
		{
			get
			{
				if (m_FullName == null)
				{
					// Same caching as SID: a failed lookup leaves an empty string cached.
					m_FullName = "";
					m_FullName = sm_AccountManager.GetUserFullName(m_DomainName, m_UserName);
				}
				return m_FullName;
			}
		}

		/// <summary>
		/// Returns the live collection. Changes made through it are picked up by Save through the
		/// collection's own persistence status.
		/// </summary>
		public IQuestionAnswers QuestionAnswers
		{
			get
			{
                return m_QuestionAnswers;
			}
		}

		public IQuestionGroups QuestionGroups
		{
			get
			{
				return m_QuestionGroups;
			}
		}

		public bool IsActive
		{
			get
			{
				return m_IsActive;
			}
			set
			{
				if (value != m_IsActive)
				{
					m_IsActive = value;
					if (m_PersistanceStatus == PersistanceStatus.Clean)
						m_PersistanceStatus = PersistanceStatus.Dirty;
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				// Every read queries the database and can re-enable an account whose lockout has
				// expired, so this getter may write.
				GetLatestEnabledStatus();      
				return m_IsEnabled;
			}
		}

		/// <summary>
		/// Reflects only the last Init call or IsEnabled read; it is not refreshed by itself.
		/// </summary>
		public DateTime DisabledUntil
		{
			get
			{
				return m_DisabledUntil;
			}
		}

		public bool IsChallengePolicyValid
		{
			get
			{
				bool result = true;
				// The latest successful registry-update entry is compared with the configured
				// question-options update date. With no entry, the policy counts as valid. Answers
				// registered ten days before the options changed give false; answers registered
				// after the change give true.
				IUserAccountHistory lastUpdatedChallengePolicyEntry = sm_UserAccountHistoryManager.GetLatestUserAccountHistoryEntry(m_Id, (int)UserAccountEventType.UpdateUserAccountRegistry, (int)UpdateUserAccountRegistryStatus.Successful);
                UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/ChallengePolicy");

				if ((lastUpdatedChallengePolicyEntry != null) && (lastUpdatedChallengePolicyEntry.ActionDate < userAccountConfig.LastQuestionOptionsUpdateDate))
					result = false;
				return result;
			}
		}

		/// <summary>
		/// Dispatches on type. QuestionAnswer checks the stored answers and applies the lockout
		/// policy. AccountManagementService checks the license and then asks the remote manager.
		/// Custom does nothing and returns false.
		/// </summary>
		public bool Authenticate(AuthenticationType type, string information)
		{
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                bool result = false;
                try
                {
                    switch (type)
                    {
                        case AuthenticationType.QuestionAnswer:
                            // Check if user account is enabled
                            if (IsEnabled)
                            {
                                // On success, the failed-authenticate history is cleared, so the
                                // challenge count restarts at zero.
                                result = CheckAnswers();
                                if (result)
                                {
                                    m_LastAuthenticateStatus = AuthenticateStatus.Successful;
                                    // Clean up entries associated to this user account
                                    sm_UserAccountHistoryManager.CleanUserAccountHistory(m_Id, (int)UserAccountEventType.Authenticate, (int)AuthenticateStatus.Failed);
                                }
                                else
                                {
                                    // Records this failure and may disable the account. If it
                                    // throws, the status update and listener notification below
                                    // are skipped.
                                    CheckChallengePolicy();
                                    m_LastAuthenticateStatus = AuthenticateStatus.Failed;
                                }
                                // Listeners see the status just set. A disabled account throws
                                // before any notification.
                                FireOnAuthenticate();
                            }
                            else
                                throw new BusinessLogicLayerException(BLLErrorCode.UserAccountDisabled);
                            break;
                        case AuthenticationType.AccountManagementService:
                            // A failed license check throws before any remote call is made.
                            LicenseHelper licenseHelper = new LicenseHelper(m_Configuration);
                            if (!licenseHelper.CheckLicenseFile())
                                throw new BusinessLogicLayerException(BLLErrorCode.BadLicenseFile);
                            // A status of 1 throws, 2 leaves the result false, and any other value
                            // gives true.
                            int status = sm_AccountManager.AuthenticateUser(m_DomainName, m_UserName, information);
                            if (status == 1)
                                throw new BusinessLogicLayerException(BLLErrorCode.UserAccountNotAuthorized);
                            else if (status != 2)
                                result = true;
                            break;
                        // No check is made and the result stays false.
                        case AuthenticationType.Custom:
                            break;
                    }
                }
                catch (BusinessLogicLayerException ex)
                {
                    // Business errors are traced and rethrown unchanged, and account management
                    // errors pass through untraced. Anything else is wrapped as Unexpected and
                    // raised through FireOnError before being thrown.
                    if (methodProfile != null)
                        methodProfile.TraceError(ex);
                    throw;
                }
                catch (AccountManagementException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    BusinessLogicLayerException newEx = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    newEx.FireOnError();
                    throw newEx;
                }
                return result;
            }
        }

		public void SendEMailNotification(string Recipient, string Subject, string Body)
		{
            // We are preserving legacy behaviour and ignoring this call completely if 
            // there is no email service running.
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                try
                {
                   // Every exception from the remote call is swallowed, so the caller gets no sign
                   // of a failed send.
                   sm_AccountManager.SendEMailNotification(Recipient, Subject, Body);
                }
                catch { }
            }
        }

		public string GetDomainName()
		{
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                string result = "";
                try
                {
                    // Any exception from the remote call leaves the empty-string result.
                    result = sm_AccountManager.GetDomainName();
                }
                catch { }
                return result;
            }
        }

		public void ResetPassword(string newPassword)
		{
            // Starts as Failed and changes only after the remote reset succeeds. Listeners
            // notified in finally therefore see Failed on any exception, Successful on success, or
            // AccountLocked when this reset reached the usage limit.
            m_LastPasswordResetStatus = PasswordResetStatus.Failed;
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                try
                {
                    // Check if account is enabled
                    if (IsEnabled)
                    {
                        // Check if user account has reached password reset usage limit and should thus be disabled after this reset.
                        bool bLastTimeToReset = false;
                        // Decides before resetting whether this reset reaches the limit. History
                        // is written only after the remote reset succeeds, so a failed reset is
                        // not counted.
                        CheckPasswordResetUsagePolicy(ref bLastTimeToReset);
                        // If account is not disabled we can reset this user's password
                        sm_AccountManager.ResetPassword(m_DomainName, m_UserName, newPassword);
                        // On the last allowed reset, the account is disabled and the
                        // successful-reset history is cleared instead of recorded, so counting
                        // restarts after the lockout.
                        if (bLastTimeToReset)
                            LastTimeToReset();
                        else
                            sm_UserAccountHistoryManager.RecordUserAccountAction(m_Id, (int)UserAccountEventType.PasswordReset, (int)PasswordResetStatus.Successful, "");
                    }
                    else
                        throw new BusinessLogicLayerException(BLLErrorCode.UserAccountDisabled);
                    // LastTimeToReset sets AccountLocked, and that value is kept rather than
                    // overwritten with Successful.
                    if (m_LastPasswordResetStatus != PasswordResetStatus.AccountLocked)
                        m_LastPasswordResetStatus = PasswordResetStatus.Successful;
                }
                catch (AccountManagementException)
                {
                    throw;
                }
                catch (BusinessLogicLayerException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Wrapped as Unexpected without calling FireOnError, unlike Authenticate and
                    // Unlock.
                    throw new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                }
                finally
                {
                    // Runs on every exit, including the disabled-account throw and wrapped errors.
                    FireOnPasswordReset();
                }
            }
        }

		public void Unlock()
		{
            // On both success and failure, the unlock status is set and listeners are notified
            // before control leaves. Errors of any other type are wrapped as Unexpected and raised
            // through FireOnError.
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                try
                {
                    sm_AccountManager.UnlockAccount(m_DomainName, m_UserName);
                    m_LastAccountUnlockStatus = AccountUnlockStatus.Successful;
                    FireOnAccountUnlock();
                }
                catch(BusinessLogicLayerException ex)
                {
                    m_LastAccountUnlockStatus = AccountUnlockStatus.Failed;
                    FireOnAccountUnlock();
                    throw ex;
                }
                catch (Exception ex )
                {
                    m_LastAccountUnlockStatus = AccountUnlockStatus.Failed;
                    FireOnAccountUnlock();
                    BusinessLogicLayerException newEx = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    newEx.FireOnError();
                    throw newEx;
                }
            }
        }

		private void CheckChallengePolicy()
		{
            // Get the configuration data
            UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/ChallengePolicy");
            // Check if this is a limited challenge policy
            if (userAccountConfig.LimitNumberOfChallenges)
            {
                // Compute threshold date
                DateTime thresholdDate = DateTime.Now.ToUniversalTime();
				// The challenge interval is in seconds, while the lockout period below is in
				// minutes.
				thresholdDate = thresholdDate.AddSeconds((-1)*userAccountConfig.ChallengeTimeInterval);
				// Read the number of records in the UserAccountHistoryTable within the last interval
				int currentChallengeCount = sm_UserAccountHistoryManager.GetHistoryEntryCount(m_Id, (int)UserAccountEventType.Authenticate, (int)AuthenticateStatus.Failed, thresholdDate);
				// Check if it is the last time for a failed challenge attempt
				if (currentChallengeCount + 1 >= userAccountConfig.MaxNumberOfChallenges )
				{
                    // Update enable status
                    DateTime disableUntil = DateTime.Now.ToUniversalTime().AddMinutes(userAccountConfig.ChallengeLockOutPeriod);
                    // Writes through the manager only; m_IsEnabled changes on the next IsEnabled
                    // read.
                    m_Manager.UpdateEnabled(m_Id, false, disableUntil);
                    // Clean up entries associated to this user account
                    sm_UserAccountHistoryManager.CleanUserAccountHistory(m_Id, (int)UserAccountEventType.Authenticate, (int)AuthenticateStatus.Failed);
				}
				else
				{
                    // Insert new entry in UserAccountHistory
                    sm_UserAccountHistoryManager.RecordUserAccountAction(m_Id, (int)UserAccountEventType.Authenticate, (int)AuthenticateStatus.Failed, "");
				}
			}
		}

		/// <summary>
		/// Disables the account for PasswordResetUsageLockOutPeriod hours and clears the
		/// successful-reset history so the next window starts at zero. It then marks the status
		/// AccountLocked, which ResetPassword keeps.
		/// </summary>
		private void LastTimeToReset()
		{
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/UsagePolicy");
                // Disable user account for configured period
                DateTime disableUntil = DateTime.Now.ToUniversalTime().AddHours(userAccountConfig.PasswordResetUsageLockOutPeriod);
                m_Manager.UpdateEnabled(m_Id, false, disableUntil);
                // Clean up entries associated to this user account
                sm_UserAccountHistoryManager.CleanUserAccountHistory(m_Id, (int)UserAccountEventType.PasswordReset, (int)PasswordResetStatus.Successful);
                if (methodProfile != null)
                    methodProfile.TraceVerbose("User reached maximun number of allowed password resets. Account was desabled.");
                m_LastPasswordResetStatus = PasswordResetStatus.AccountLocked;
            }
		}

		/// <summary>
		/// A MaxNumberOfResets of 0 means no limit. Otherwise, successful resets within the last
		/// PasswordResetUsageTimeInterval hours are counted, and this reset is the last one when
		/// the count plus one reaches the maximum. A maximum of 5 with 4 in the window gives true;
		/// a maximum of 1 makes every reset the last.
		/// </summary>
		void CheckPasswordResetUsagePolicy(ref bool bLastTimeToReset)
		{
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                bLastTimeToReset = false;
                UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/UsagePolicy");
                // Check if resets are unlimited
                if (userAccountConfig.MaxNumberOfResets != 0)
                {
                    // Otherwise, compute threshold date
                    DateTime thresholdDate = DateTime.Now.ToUniversalTime().AddHours((-1) * userAccountConfig.PasswordResetUsageTimeInterval);
                    // Read the number of records in the UserAccountHistoryTable within the last interval
                    int currentResetCount = sm_UserAccountHistoryManager.GetHistoryEntryCount(m_Id, (int)UserAccountEventType.PasswordReset, (int)PasswordResetStatus.Successful, thresholdDate);
                    // Check if user reached his resets usage limit
                    if (currentResetCount + 1 >= userAccountConfig.MaxNumberOfResets)
                        bLastTimeToReset = true;
                }
            }
		}

		/// <summary>
		/// The database value decides the result. An expired lockout is cleared in the database
		/// during the read, and the comparison uses UTC because lockout end times are written in
		/// UTC.
		/// </summary>
		private void GetLatestEnabledStatus()
		{
			bool databaseIsEnabled = true;
			// Defaults used if GetEnabled leaves the ref arguments unchanged.
			DateTime databaseDisabledUntil = new DateTime(1800,1,1);
            
            // Get the user account enabled status from the database
			m_Manager.GetEnabled(m_Id, ref databaseIsEnabled, ref databaseDisabledUntil);

			if (!databaseIsEnabled)
			{
				// The comparison is strictly earlier than now, so a lockout ending at this exact
				// moment still counts as active.
				if (databaseDisabledUntil < DateTime.Now.ToUniversalTime())
				{
                    // Lock out period is over, enable the user account again
                    m_Manager.UpdateEnabled(m_Id, true, new DateTime(1800, 1, 1));
                    m_IsEnabled = true;
                    m_DisabledUntil = new DateTime(1800, 1, 1);
				}
				else
				{
					m_IsEnabled = false;
					m_DisabledUntil = databaseDisabledUntil;
				}
			}
			else
			{
				m_IsEnabled = true;
				m_DisabledUntil = new DateTime(1800,1,1);
			}
		}

		public bool IsLocked()
		{
			// Queries the remote manager on every call, independent of the local enabled and
			// lockout state.
			return sm_AccountManager.IsAccountLocked(m_DomainName, m_UserName);
		}

		public bool CheckAnswers()
		{
            // An empty answer set fails. Otherwise every answer must pass, and the loop stops at
            // the first failure; three answers with the second wrong give false after two checks.
            bool result = m_QuestionAnswers.Count > 0;
            foreach (IQuestionAnswer questionAnswer in m_QuestionAnswers)
            {
                if (!questionAnswer.CheckAnswer())
                {
                    result = false;
                    break;
                }
            }
            return result;
		}

        public void UpdateRegistrationStatus()
        {
            // When the policy is out of date, stored answers are deleted through the manager; the
            // in-memory answers are left as they are.
            if (!IsChallengePolicyValid)
                m_Manager.DeleteAnswersForUserAccount(m_Id);
        }

		public override void Save()
		{
            using (MethodTracer methodProfile = sm_TraceLevel.TraceError ? new MethodTracer(this.GetType(), new StackFrame()) : null)
            {
                try
                {
                    // Statuses are read before base.Save and before the answers' Save, so the
                    // flags reflect what was pending. When any flag is set, the registry-update
                    // history is replaced by one fresh entry, which IsChallengePolicyValid later
                    // compares with the options update date. That step is skipped when the history
                    // manager is null.
                    bool bClearUserAccountHistoryTable = false;
                    bool bUpdateAccountRegistry = false;
                    bool bRegisterAccount = false;

                    // A new account needs a free license seat, counted from active registered
                    // accounts, before anything is written.
                    if (m_PersistanceStatus == PersistanceStatus.New)
                    {
                        // Check if we have enough licenses to do this
                        LicenseHelper licenseHelper = new LicenseHelper(m_Configuration);
                        licenseHelper.NumberOfActiveRegisteredUserAccounts = m_Manager.GetNumberOfActiveRegisteredUserAccounts();
                        if (!licenseHelper.CanRegister())
                        {
                            BusinessLogicLayerException exception = new BusinessLogicLayerException(BLLErrorCode.MaxNumberOfActiveRegisteredAccountUsersExceeded);
                            throw exception;
                        }
                        bClearUserAccountHistoryTable = true;
                        bRegisterAccount = true;
                    }
                    else if (m_PersistanceStatus == PersistanceStatus.Dirty)
                    {
                        bClearUserAccountHistoryTable = true;
                        bUpdateAccountRegistry = true;
                    }

                    // Save the business entity
                    base.Save();

                    // Check if we have a new set of answers
                    if (m_QuestionAnswers.PersistanceStatus == PersistanceStatus.New)
                    {
                        // A new answer set counts as a registration even on an existing account.
                        bClearUserAccountHistoryTable = true;
                        bRegisterAccount = true;
                    }
                    // Registration takes priority over update when both are flagged, so at most
                    // one registry event fires per save.
                    if (m_QuestionAnswers.PersistanceStatus == PersistanceStatus.Dirty)
                    {
                        bClearUserAccountHistoryTable = true;
                        bUpdateAccountRegistry = true;
                    }

                    // Save Question / Answers
                    m_QuestionAnswers.Save();

                    // Fired registration change
                    if (bRegisterAccount)
                        FireOnRegisterUserAccount();
                    else if (bUpdateAccountRegistry)
                        FireOnUpdateUserAccountRegistry();

                    // Clear the user account history table
                    if (bClearUserAccountHistoryTable && sm_UserAccountHistoryManager != null)
                    {
                        // Clean up old entries associated to this user account
                        sm_UserAccountHistoryManager.CleanUserAccountHistory(m_Id, (int)UserAccountEventType.UpdateUserAccountRegistry, (int)UpdateUserAccountRegistryStatus.Successful);
                        // Record registration event
                        sm_UserAccountHistoryManager.RecordUserAccountAction(m_Id, (int)UserAccountEventType.UpdateUserAccountRegistry, (int)UpdateUserAccountRegistryStatus.Successful, ""); 
                    }
                }
                catch (BusinessLogicLayerException ex)
                {
                    if (methodProfile != null)
                        methodProfile.TraceError(ex);
                    throw ex;
                }
                catch (Exception ex)
                {
                    BusinessLogicLayerException newEx = new BusinessLogicLayerException(BLLErrorCode.Unexpected, ex);
                    newEx.FireOnError();
                    if (methodProfile != null)
                        methodProfile.TraceError(ex);
                    throw newEx;
                }
            }
        }

		/// <summary>
		/// The entity is removed first, then its answers.
		/// </summary>
		public override void Remove()
		{
			base.Remove();
			m_QuestionAnswers.Remove();
		}

		public override void Insert()
		{
			// Insert, Delete and Update delegate to m_Manager, which is null when the
			// configuration-only constructor was used.
			m_Manager.Insert(this);
		}

		public override void Delete()
		{
			m_Manager.Delete(m_Id);
		}

		public override void Update()
		{
			m_Manager.Update(this);
		}

		public void RegisterSubscriber(IUserAccountSubscriber subscriber, int priority)
		{
			// Affects this instance only. Duplicates are not checked, so a subscriber added twice
			// is notified twice.
			m_Listeners.Add(subscriber);
		}

		public void RegisterClassSubscriber(IUserAccountSubscriber subscriber, int priority)
		{
			// Adds to the shared list, so the subscriber is notified by every account in the
			// process, including ones already created.
			sm_Listeners.Add(subscriber);
		}

		public void FireOnPasswordReset()
		{
			// Each subscriber is called inside its own try block, so one that throws does not stop
			// the rest. Results are discarded, and an entry that is not a subscriber fails its
			// cast and is skipped.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnPasswordReset(this);
					}
					catch
					{
					}
				}
				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnPasswordReset(this);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}


		public void FireOnAccountUnlock()
		{
			// Same delivery pattern as password reset; called on both success and failure of
			// Unlock.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnAccountUnlock(this);
					}
					catch
					{
					}
				}
				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnAccountUnlock(this);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		public void FireOnAuthenticate()
		{
			// Called only from question-answer authentication, after LastAuthenticateStatus has
			// been set.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnAuthenticate(this);
					}
					catch
					{
					}
				}
				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnAuthenticate(this);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		public void FireOnRegisterUserAccount()
		{ 
			// Raised by Save when the account or its answer set was new.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnRegisterUserAccount(this);
					}
					catch
					{
					}
				}

				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnRegisterUserAccount(this);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		public void FireOnUpdateUserAccountRegistry()
		{
			// Raised by Save when the account or its answers were Dirty and nothing was new.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnUpdateUserAccountRegistry(this);
					}
					catch
					{
					}
				}

				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						IUserAccountSubscriberResult result = userAccountSubscriber.OnUpdateUserAccountRegistry(this);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		public void FireOnEventNotificationComplete(UserAccountEventType eventType)
		{
			// Passes the event type through so a subscriber can tell which action completed.
			try
			{
				foreach (Object listener in m_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						userAccountSubscriber.OnEventNotificationComplete(this, eventType);
					}
					catch
					{
					}
				}

				foreach( Object listener in sm_Listeners)
				{
					try
					{
						IUserAccountSubscriber userAccountSubscriber = (IUserAccountSubscriber) listener;
						userAccountSubscriber.OnEventNotificationComplete(this, eventType);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		public PasswordResetStatus LastPasswordResetStatus 
		{
			get
			{
				// Reflects the last ResetPassword call on this instance; before any call it is the
				// enum default.
				return m_LastPasswordResetStatus;
			}
		}

		public AuthenticateStatus LastAuthenticateStatus
		{
			get
			{
				return m_LastAuthenticateStatus;
			}
		}

		public AccountUnlockStatus LastAccountUnlockStatus
		{
			get
			{
				return m_LastAccountUnlockStatus;
			}
		}
	}
}
