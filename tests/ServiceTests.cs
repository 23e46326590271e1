/*
 * Checks what the accounts do through the account management service hosted by TestEnvironment. It
 * covers resets that change the directory password, the lock-out after the last allowed reset, and
 * the failure status and trace line when the directory lacks the account. It also covers unlocking
 * and the SID, full name, domain and notification lines the service supplies. Unknown writes a
 * database row for a name outside the directory's user1 to user60, so the service has nothing to
 * act on.
 */
using System;
using Quariza.AccountManagement;
using Quariza.UAMS.BusinessLogic;
using Xunit;

namespace Quariza.UAMS.Tests
{
    /// <summary>What the accounts ask of the account management service.</summary>
    public class ServiceTests
    {
        /// <summary>An account row for a user the directory lacks.</summary>
        private static IUserAccount Unknown(int id, string userName)
        {
            BusinessSystem system = TestEnvironment.Business;
            // Each caller passes its own id and name, kept apart from the ids NewAccount uses (100
            // + N).
            TestEnvironment.Sql("INSERT INTO UserAccount (Id, DomainName, UserName, EmailAddress) VALUES (" + id + ", 'TEST', '" + userName + "', '" + userName + "@example.com')");
            return system.FindUserAccountByDomainAndName(TestEnvironment.Domain, userName);
        }

        [Fact]
        public void AResetReachesTheDirectoryAndTheLastAllowedResetLocksTheAccount()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            account.ResetPassword("first");
            Assert.Equal(PasswordResetStatus.Successful, account.LastPasswordResetStatus);
            // The directory accepts the new password, which the test reads as a return value of 0.
            Assert.Equal(0, TestEnvironment.DirectoryService.AuthenticateUser(TestEnvironment.Domain, account.UserName, "first"));

            account.ResetPassword("second");
            Assert.Equal(PasswordResetStatus.Successful, account.LastPasswordResetStatus);
            account.ResetPassword("third");
            // The third reset still reaches the directory, but its status is AccountLocked. The
            // account is then disabled for about an hour, checked as 59 to 61 minutes ahead in
            // UTC.
            Assert.Equal(PasswordResetStatus.AccountLocked, account.LastPasswordResetStatus);
            Assert.False(account.IsEnabled);
            Assert.InRange(account.DisabledUntil, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(61));

            BusinessLogicLayerException refused = Assert.Throws<BusinessLogicLayerException>(() => account.ResetPassword("fourth"));
            Assert.Equal((long)BLLErrorCode.UserAccountDisabled, refused.ErrorCode);
            Assert.Equal(PasswordResetStatus.Failed, account.LastPasswordResetStatus);
            // The refused fourth reset never reached the directory, so the third password still
            // works.
            Assert.Equal(0, TestEnvironment.DirectoryService.AuthenticateUser(TestEnvironment.Domain, account.UserName, "third"));
        }

        [Fact]
        public void AResetOfAnAccountTheDirectoryLacksThrowsAndTheListenersHearFailed()
        {
            IUserAccount account = Unknown(8285, "ghost-reset");
            // The service's AccountManagementException comes out of ResetPassword unwrapped. The
            // status and trace line below show that the failure was still recorded.
            string log = TestEnvironment.CaptureTrace(() => Assert.Throws<AccountManagementException>(() => account.ResetPassword("new")));

            Assert.Equal(PasswordResetStatus.Failed, account.LastPasswordResetStatus);
            Assert.Contains(@"PasswordReset TEST\ghost-reset Failed", log);
        }

        [Fact]
        public void UnlockClearsTheLockAndAnUnlockTheServiceRefusesFails()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            // Every directory user starts locked.
            Assert.True(account.IsLocked());
            account.Unlock();
            Assert.False(account.IsLocked());
            Assert.Equal(AccountUnlockStatus.Successful, account.LastAccountUnlockStatus);

            IUserAccount unknown = Unknown(8286, "ghost-unlock");
            // Unlike a reset, a refused unlock surfaces as BusinessLogicLayerException.
            string log = TestEnvironment.CaptureTrace(() => Assert.Throws<BusinessLogicLayerException>(unknown.Unlock));
            Assert.Equal(AccountUnlockStatus.Failed, unknown.LastAccountUnlockStatus);
            Assert.Contains(@"AccountUnlock TEST\ghost-unlock Failed", log);
        }

        [Fact]
        public void DirectoryDetailsAndNotificationsComeFromTheService()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            // For user7, number is 7, so the SID ends in 1007 and the full name is User 7.
            int number = int.Parse(account.UserName.Substring("user".Length));
            Assert.Equal("S-1-5-21-1111111111-2222222222-3333333333-" + (1000 + number), account.SID);
            Assert.Equal("User " + number, account.FullName);
            Assert.Equal(TestEnvironment.Domain, ((UserAccount)account).GetDomainName());
            Assert.Equal(TestEnvironment.Domain, TestEnvironment.Business.GetDomainName());

            string output = TestEnvironment.CaptureConsole(() => account.SendEMailNotification("someone@example.com", "Hello", "Body text"));
            // The service prints this line for each notification it sends.
            Assert.Contains("SendEMailNotification to=someone@example.com subject=Hello body=Body text", output);
        }
    }
}
