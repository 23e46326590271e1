/*
 * Reads, changes and saves the policies, listener settings and templates kept in the database
 * through the shared BusinessSystem. Each value is read back after Save to prove it was stored.
 * The changes are left in place for the rest of the run. ErrorTests checks that a
 * BusinessLogicLayerException keeps its code and inner exception through binary serialization and
 * reaches registered subscribers.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Quariza.UAMS.BusinessLogic;
using Quariza.Utils;
using Xunit;

namespace Quariza.UAMS.Tests
{
    public class SettingsTests
    {
        private static BusinessSystem Business
        {
            get { return TestEnvironment.Business; }
        }

        [Fact]
        public void PoliciesAreReadChangedAndSavedInTheDatabase()
        {
            IChallengePolicy challengePolicy = Business.GetChallengePolicy();
            // The test asserts the stored default before changing it.
            Assert.Equal(2, challengePolicy.NumberOfQuestions);
            challengePolicy.MaxNumberOfChallenges = 7;
            challengePolicy.NumberOfQuestions = 4;
            challengePolicy.Save();
            // Fetched again so the values come from the database, not from the object just saved.
            challengePolicy = Business.GetChallengePolicy();
            Assert.Equal(7, challengePolicy.MaxNumberOfChallenges);
            Assert.Equal(4, challengePolicy.NumberOfQuestions);
            // Saving also stamps QuestionOptionsLastUpdateDate with a UTC time within the last
            // minute.
            Assert.True(challengePolicy.QuestionOptionsLastUpdateDate > DateTime.UtcNow.AddMinutes(-1));

            IPasswordResetUsagePolicy usagePolicy = Business.GetPasswordResetUsagePolicy();
            Assert.Equal(3, usagePolicy.MaxNumberOfResets);
            usagePolicy.LockOutPeriod = 12;
            usagePolicy.Save();
            Assert.Equal(12, Business.GetPasswordResetUsagePolicy().LockOutPeriod);

            ILoggingPolicy loggingPolicy = Business.GetLoggingPolicy();
            Assert.Equal(LoggingLevel.Robust, loggingPolicy.LoggingLevelSetting);
            loggingPolicy.LoggingLevelSetting = LoggingLevel.ErrorOnly;
            loggingPolicy.Save();
            Assert.Equal(LoggingLevel.ErrorOnly, Business.GetLoggingPolicy().LoggingLevelSetting);
        }

        [Fact]
        public void ListenerSettingsAndTemplatesAreReadChangedAndSavedInTheDatabase()
        {
            IEMailListenerSettings smtp = Business.GetEMailListenerSettings(EMailSystemType.SMTP);
            Assert.Equal("SMTP", smtp.EMailSystem);
            smtp.Server = "mail.example.com";
            smtp.Save();
            Assert.Equal("mail.example.com", Business.GetEMailListenerSettings(EMailSystemType.SMTP).Server);
            // Changing the SMTP settings leaves the MAPI settings as they were.
            Assert.Equal("localhost", Business.GetEMailListenerSettings(EMailSystemType.MAPI).Server);

            // Templates are keyed by e-mail system, event and status. Changing the failure
            // template must leave the success template for the same event untouched.
            IEMailTemplate eMailTemplate = Business.GetEMailTemplate(EMailSystemType.MAPI, UserAccountEventType.AccountUnlock, "failure");
            Assert.Equal("Account unlock failed", eMailTemplate.Subject);
            eMailTemplate.Subject = "Still locked";
            eMailTemplate.Active = false;
            eMailTemplate.Save();
            eMailTemplate = Business.GetEMailTemplate(EMailSystemType.MAPI, UserAccountEventType.AccountUnlock, "failure");
            Assert.Equal("Still locked", eMailTemplate.Subject);
            Assert.False(eMailTemplate.Active);
            Assert.Equal("Account unlocked", Business.GetEMailTemplate(EMailSystemType.MAPI, UserAccountEventType.AccountUnlock, "success").Subject);

            IWorkOrderTemplate workOrderTemplate = Business.GetWorkOrderTemplate(UserAccountEventType.PasswordReset, "misuse");
            Assert.Equal("Misuse", workOrderTemplate.Category);
            workOrderTemplate.Priority = "Medium";
            workOrderTemplate.Hours = 1.5;
            workOrderTemplate.Save();
            workOrderTemplate = Business.GetWorkOrderTemplate(UserAccountEventType.PasswordReset, "misuse");
            Assert.Equal("Medium", workOrderTemplate.Priority);
            Assert.Equal(1.5, workOrderTemplate.Hours);
            // The success template of the same event keeps its own priority.
            Assert.Equal("Low", Business.GetWorkOrderTemplate(UserAccountEventType.PasswordReset, "success").Priority);
        }
    }

    /// <summary>
    /// Implements IExceptionSubscriber so the test instance itself can be registered and record
    /// what it hears.
    /// </summary>
    public class ErrorTests : IExceptionSubscriber
    {
        /// <summary>
        /// The last exception delivered to OnError.
        /// </summary>
        private Exception m_Heard;

        void IExceptionSubscriber.OnError(Exception exception)
        {
            m_Heard = exception;
        }

        [Fact]
        public void AnErrorKeepsItsCodeThroughSerializationAndReachesTheSubscribers()
        {
            BusinessLogicLayerException exception = new BusinessLogicLayerException(BLLErrorCode.UserAccountDisabled, new InvalidOperationException("inner"));
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, exception);
            // Serialize leaves the stream at its end, so it must be rewound before Deserialize
            // reads it.
            stream.Position = 0;
            BusinessLogicLayerException copy = (BusinessLogicLayerException)formatter.Deserialize(stream);
            Assert.Equal((long)BLLErrorCode.UserAccountDisabled, copy.ErrorCode);
            Assert.Equal("inner", copy.InnerException.Message);

            BusinessLogicLayerException.ClassRegisterSubscriber(this);
            // FireOnError is expected to hand the very same instance to the registered subscriber.
            exception.FireOnError();
            Assert.Same(exception, m_Heard);
        }

        [Fact]
        public void TheVersionIsTheLibrarysAssemblyVersion()
        {
            // GetPasswordResetVersion returns the library's assembly version as a string.
            Assert.Equal("1.0.0.0", TestEnvironment.Business.GetPasswordResetVersion());
        }
    }
}
