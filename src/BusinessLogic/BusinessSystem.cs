/*
 * Serves as the business layer's entry point: each public call builds the manager it needs from
 * the shared configuration on first use, delegates to it, and traces the call with a MethodTracer.
 * Failures are handled per method: user-account lookups and lists rethrow them as
 * BusinessLogicLayerException with BLLErrorCode.Unexpected, the account and license counts also
 * trace the error and call FireOnError before throwing, and the create, question, policy, template
 * and domain calls return null instead. The constructors set up at most one static
 * InteractionLogger for user-account events.
 */
using System;
using System.Reflection;
using Quariza.Utils;
using Quariza.Utils.Diagnostics;

namespace Quariza.UAMS.BusinessLogic
{
    public class BusinessSystem : IBusinessSystem
    {
        #region Constructors

        public BusinessSystem(IConfiguration configuration)
        {
            m_Configuration = configuration;
            // Set the DataManager Configuration
            Quariza.UAMS.DataAccess.DataManagerFactory dataManagerFactory = new Quariza.UAMS.DataAccess.DataManagerFactory(configuration);

            // The logger is static, so only the first constructor call in the process creates and
            // registers it; later instances reuse it and register nothing again.
            if (sm_InteractionLogger == null)
            {
                sm_InteractionLogger = new InteractionLogger();

                // A UserAccount instance is created here only to call RegisterClassSubscriber,
                // passing UserAccountEventType.Invalid as an int.
                UserAccount userAccount = new UserAccount(configuration);
                userAccount.RegisterClassSubscriber(sm_InteractionLogger, (int)UserAccountEventType.Invalid);
            }
        }

        public BusinessSystem(IConfiguration configuration, bool loggingEnabled)
        {
            m_Configuration = configuration;
            // Set the DataManager Configuration
            Quariza.UAMS.DataAccess.DataManagerFactory dataManagerFactory = new Quariza.UAMS.DataAccess.DataManagerFactory(configuration);

            if (sm_InteractionLogger == null)
            {
                // With logging disabled the static field stays null, so a later instance built
                // with logging on, or through the one-argument constructor, still creates and
                // registers the logger.
                if (loggingEnabled)
                {
                    sm_InteractionLogger = new InteractionLogger();

                    UserAccount userAccount = new UserAccount(configuration);
                    userAccount.RegisterClassSubscriber(sm_InteractionLogger, (int)UserAccountEventType.Invalid);
                }
            }
        }

        #endregion

        #region Private Member Functions

        /// <summary>
        /// Builds the user-account manager on the first call and reuses it afterwards; every
        /// user-account method and GetDomainName calls this before touching m_UserAccountManager.
        /// </summary>
        private void CreateUserAccountManager()
        {
            // The tracer is disposed when the using block ends, whether or not the body throws;
            // every traced method here relies on that.
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_UserAccountManager == null)
                {
                    m_UserAccountManager = new UserAccountManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Shared by CreateQuestionAnswer and GetQuestionsAndAnswersForUserAccount, so both use the
        /// same manager instance.
        /// </summary>
        private void CreateQuestionAnswerManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_QuestionAnswerManager == null)
                {
                    m_QuestionAnswerManager = new QuestionAnswerManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetQuestionGroups uses this manager.
        /// </summary>
        private void CreateQuestionGroupsManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_QuestionGroupsManager == null)
                {
                    m_QuestionGroupsManager = new QuestionGroupsManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Shared by CreateQuestion, GetAllQuestions and FindQuestion.
        /// </summary>
        private void CreateQuestionManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_QuestionManager == null)
                {
                    m_QuestionManager = new QuestionManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetChallengePolicy uses this manager.
        /// </summary>
        private void CreateChallengePolicyManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_ChallengePolicyManager == null)
                {
                    m_ChallengePolicyManager = new ChallengePolicyManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Fills m_PasswordResetUsageManager, which only GetPasswordResetUsagePolicy reads.
        /// </summary>
        private void CreatePasswordResetUsagePolicyManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_PasswordResetUsageManager == null)
                {
                    m_PasswordResetUsageManager = new PasswordResetUsagePolicyManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetLoggingPolicy uses this manager.
        /// </summary>
        private void CreateLoggingPolicyManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_LoggingPolicyManager == null)
                {
                    m_LoggingPolicyManager = new LoggingPolicyManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetWorkOrderTemplate uses this manager.
        /// </summary>
        private void CreateWorkOrderTemplateManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_WorkOrderTemplateManager == null)
                {
                    m_WorkOrderTemplateManager = new WorkOrderTemplateManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetEMailListenerSettings uses this manager.
        /// </summary>
        private void CreateEMailListenerSettingsManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_EMailListenerSettingsManager == null)
                {
                    m_EMailListenerSettingsManager = new EMailListenerSettingsManager(m_Configuration);
                }
            }
        }

        /// <summary>
        /// Only GetEMailTemplate uses this manager.
        /// </summary>
        private void CreateEMailTemplateManager()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                if (m_EMailTemplateManager == null)
                {
                    m_EMailTemplateManager = new EMailTemplateManager(m_Configuration);
                }
            }
        }

        #endregion

        #region IBusinessSystem Members

        /// <summary>
        /// Manager creation sits inside the try, so a failure while building the manager is wrapped
        /// the same way as a lookup failure; the original exception becomes InnerException and only
        /// its message is traced.
        /// </summary>
        public IUserAccount FindUserAccountByDomainAndName(string domain, string userName)
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return m_UserAccountManager.FindUserAccountByDomainAndName(domain, userName);
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    throw new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                }
            }
        }

        /// <summary>
        /// Returns null on any failure, including an InvalidCastException when the manager's Create
        /// result is not an IUserAccount, so callers must check for null.
        /// </summary>
        public IUserAccount CreateUserAccount()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return (IUserAccount)m_UserAccountManager.Create();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        public int GetNumberOfRegisteredUserAccounts()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                // result is returned only after a successful call; the initial 0 is never reported
                // as a count after a failure.
                int result = 0;
                try
                {
                    CreateUserAccountManager();
                    result = m_UserAccountManager.GetNumberOfRegisteredUserAccounts();
                }
                catch (Exception exception)
                {
                    BusinessLogicLayerException newEx =
                        new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                    if (tracer != null)
                    {
                        tracer.TraceError(newEx);
                    }
                    // Subscribers are notified before the throw, so they see the error even if the
                    // caller later catches and discards it.
                    newEx.FireOnError();
                    throw newEx;
                }
                return result;
            }
        }

        /// <summary>
        /// Same error path as GetNumberOfRegisteredUserAccounts: traced as an error, published,
        /// then thrown.
        /// </summary>
        public int GetNumberOfActiveRegisteredUserAccounts()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                int result = 0;
                try
                {
                    CreateUserAccountManager();
                    result = m_UserAccountManager.GetNumberOfActiveRegisteredUserAccounts();
                }
                catch (Exception exception)
                {
                    BusinessLogicLayerException newEx =
                        new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                    if (tracer != null)
                    {
                        tracer.TraceError(newEx);
                    }
                    newEx.FireOnError();
                    throw newEx;
                }
                return result;
            }
        }

        public int GetNumberOfLicenses()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                int result = 0;
                try
                {
                    // A new LicenseHelper is built on every call, so this class caches no count
                    // between calls.
                    LicenseHelper licenseHelper = new LicenseHelper(m_Configuration);
                    result = licenseHelper.NumberOfLicenses;
                }
                catch (Exception exception)
                {
                    BusinessLogicLayerException newEx =
                        new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                    if (tracer != null)
                    {
                        tracer.TraceError(newEx);
                    }
                    newEx.FireOnError();
                    throw newEx;
                }
                return result;
            }
        }

        /// <summary>
        /// Check for the existence and validity of the license file
        /// </summary>
        /// <returns>true if license file is valid</returns>
        public bool CheckLicenseFile()
        {
            using (new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                bool licenseFileExists = false;
                // Any exception, including one from the LicenseHelper constructor, leaves
                // licenseFileExists false, so a missing file and a failing check look the same to
                // the caller.
                try
                {
                    LicenseHelper licenseHelper = new LicenseHelper(m_Configuration);
                    licenseFileExists = licenseHelper.CheckLicenseFile();
                }

                catch
                {
                    ;
                }

                return (licenseFileExists);
            }
        }

        /// <summary>
        /// Returns null on failure, like CreateUserAccount and unlike the throwing account lookups.
        /// </summary>
        public IQuestionAnswer CreateQuestionAnswer()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateQuestionAnswerManager();
                    return (IQuestionAnswer)m_QuestionAnswerManager.Create();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Null on failure; a result that is not an IQuestion fails the cast and also yields null.
        /// </summary>
        public IQuestion CreateQuestion()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateQuestionManager();
                    return (IQuestion)m_QuestionManager.Create();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// A null result can come from the manager or from a caught exception; the two cannot be
        /// told apart here.
        /// </summary>
        public IQuestionGroups GetQuestionGroups()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateQuestionGroupsManager();
                    return m_QuestionGroupsManager.GetAllQuestionGroups();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Has no tracer or try block, so exceptions from manager creation or the lookup reach the
        /// caller unwrapped.
        /// </summary>
        public IQuestionAnswers GetQuestionsAndAnswersForUserAccount(int userAccountId)
        {
            CreateQuestionAnswerManager();
            return m_QuestionAnswerManager.GetAnswersForUserAccount(userAccountId);
        }

        /// <summary>
        /// Null on failure, after tracing only the exception message.
        /// </summary>
        public IQuestions GetAllQuestions()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateQuestionManager();
                    return m_QuestionManager.GetAllQuestions();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// A null return may come from the manager or from a caught exception.
        /// </summary>
        public IQuestion FindQuestion(int questionId)
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateQuestionManager();
                    return m_QuestionManager.Find(questionId);
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// This and the policy, template and settings getters below follow one pattern: lazy
        /// manager, delegate, and null with a verbose trace on any exception.
        /// </summary>
        public IChallengePolicy GetChallengePolicy()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateChallengePolicyManager();
                    return m_ChallengePolicyManager.GetChallengePolicy();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        public IPasswordResetUsagePolicy GetPasswordResetUsagePolicy()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreatePasswordResetUsagePolicyManager();
                    return m_PasswordResetUsageManager.GetPasswordResetUsagePolicy();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        public ILoggingPolicy GetLoggingPolicy()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateLoggingPolicyManager();
                    return m_LoggingPolicyManager.GetLoggingPolicy();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// eventType and eventStatus pass straight through to the manager, which does the matching.
        /// </summary>
        public IWorkOrderTemplate GetWorkOrderTemplate(UserAccountEventType eventType, string eventStatus)
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateWorkOrderTemplateManager();
                    return m_WorkOrderTemplateManager.GetWorkOrderTemplate(eventType, eventStatus);
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// SystemType is passed to the manager unchanged.
        /// </summary>
        public IEMailListenerSettings GetEMailListenerSettings(EMailSystemType SystemType)
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateEMailListenerSettingsManager();
                    return m_EMailListenerSettingsManager.GetEMailListener(SystemType);
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// All three arguments are passed to the template manager unchanged.
        /// </summary>
        public IEMailTemplate GetEMailTemplate(EMailSystemType SystemType, UserAccountEventType eventType, string eventStatus)
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateEMailTemplateManager();
                    return m_EMailTemplateManager.GetEMailTemplate(SystemType, eventType, eventStatus);
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// The list getters rethrow wrapped exceptions, so a null result never stands for a failure
        /// here.
        /// </summary>
        public IUserAccounts GetAllUserAccounts()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return m_UserAccountManager.GetAllUserAccounts();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    throw new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                }
            }
        }

        /// <summary>
        /// Same error handling as GetAllUserAccounts.
        /// </summary>
        public IUserAccounts GetAllActiveUserAccounts()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return m_UserAccountManager.GetAllActiveUserAccounts();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    throw new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                }
            }
        }

        /// <summary>
        /// Same error handling as GetAllUserAccounts.
        /// </summary>
        public IUserAccounts GetAllInactiveUserAccounts()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return m_UserAccountManager.GetAllInactiveUserAccounts();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    throw new BusinessLogicLayerException(BLLErrorCode.Unexpected, exception);
                }
            }
        }

        #endregion

        #region Class Members

        /// <summary>
        /// Null on failure; the domain name comes from the user-account manager.
        /// </summary>
        public string GetDomainName()
        {
            using (MethodTracer tracer = new MethodTracer(GetType(), new System.Diagnostics.StackFrame()))
            {
                try
                {
                    CreateUserAccountManager();
                    return m_UserAccountManager.GetDomainName();
                }
                catch (Exception exception)
                {
                    if (tracer != null)
                    {
                        tracer.TraceVerbose(exception.Message);
                    }
                    return null;
                }
            }
        }

        #endregion

        #region IPasswordReset Members

        public string GetPasswordResetVersion()
        {
            // Reports the version of the assembly that contains this class, not that of the
            // calling application.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Each manager field stays null until its Create method runs, then lives as long as this
        /// instance.
        /// </summary>
        private IConfiguration m_Configuration;
        private IUserAccountManager m_UserAccountManager;
        private IPasswordResetUsagePolicyManager m_PasswordResetUsageManager;
        private ILoggingPolicyManager m_LoggingPolicyManager;
        private IQuestionManager m_QuestionManager;
        private IQuestionAnswerManager m_QuestionAnswerManager;
        private IQuestionGroupsManager m_QuestionGroupsManager;
        private IChallengePolicyManager m_ChallengePolicyManager;
        private IWorkOrderTemplateManager m_WorkOrderTemplateManager;
        private IEMailListenerSettingsManager m_EMailListenerSettingsManager;
        private IEMailTemplateManager m_EMailTemplateManager;
        /// <summary>
        /// Static, so one logger is shared by every BusinessSystem in the process.
        /// </summary>
        private static InteractionLogger sm_InteractionLogger;

        /// <summary>
        /// Returns the configuration given to the constructor, the same one every manager is built
        /// with.
        /// </summary>
        public IConfiguration Configuration
        {
            get
            {
                return m_Configuration;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Has no body, so disposing neither releases the managers nor unregisters the static
        /// logger.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
