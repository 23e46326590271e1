/*
 * Integration tests for the user account business layer. Each test creates accounts through
 * TestEnvironment and acts on them through the shared IBusinessSystem. It then checks the result
 * both through that API and by SQL counts on the UserAccount, QuestionAnswer and
 * UserAccountHistory tables. Some states are produced by editing rows directly with SQL: an
 * inactive flag, a backdated history row and a renamed table. Because the business system and its
 * database are shared, counts are compared with values read first, and a changed schema is put
 * back in a finally block.
 */
using System;
using System.Linq;
using Quariza.UAMS.BusinessLogic;
using Xunit;

namespace Quariza.UAMS.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Every test uses this one shared instance, so accounts created by earlier tests stay
        /// visible to later ones.
        /// </summary>
        private static IBusinessSystem Business
        {
            get { return TestEnvironment.Business; }
        }

        /// <summary>
        /// Looks the account up again by domain and user name, so the result shows what was stored
        /// rather than the object the test already holds.
        /// </summary>
        private static IUserAccount Find(IUserAccount account)
        {
            return Business.FindUserAccountByDomainAndName(account.DomainName, account.UserName);
        }

        /// <summary>
        /// A null list counts as no accounts and gives an empty array. Cast is needed because
        /// IUserAccounts is enumerated without an element type.
        /// </summary>
        private static int[] Ids(IUserAccounts accounts)
        {
            return accounts == null ? new int[0] : accounts.Cast<IUserAccount>().Select(a => a.Id).ToArray();
        }

        [Fact]
        public void AnAccountIsFoundWithItsAnswersAndAnUnknownNameGivesNull()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(account, "Rex", "Paris");

            IUserAccount found = Find(account);
            Assert.Equal(account.Id, found.Id);
            Assert.Equal(account.UserName + "@example.com", found.EmailAddress);
            // The answers come back ordered by question id, and their text reads *** instead of
            // the registered "Rex" or "Paris".
            Assert.Equal(new[] { 1, 2 }, found.QuestionAnswers.Cast<IQuestionAnswer>().Select(qa => qa.QuestionId));
            Assert.Equal("First pet?", found.QuestionAnswers[0].Question.Text);
            Assert.Equal("***", found.QuestionAnswers[0].Answer.Text);
            Assert.Null(Business.FindUserAccountByDomainAndName(TestEnvironment.Domain, "nobody"));
        }

        [Fact]
        public void ALookupTheDatabaseCannotAnswerThrowsInsteadOfGivingNull()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            // Renaming the table makes the lookup query fail, so the test can check that a
            // database error is raised and not reported as "not found" (null). The finally block
            // renames it back so that later tests still find the table.
            TestEnvironment.Sql("ALTER TABLE UserAccount RENAME TO UserAccountAway");
            try
            {
                Assert.Throws<BusinessLogicLayerException>(() => Find(account));
            }
            finally
            {
                TestEnvironment.Sql("ALTER TABLE UserAccountAway RENAME TO UserAccount");
            }
        }

        [Fact]
        public void ListsAndCountsFollowTheAccountRows()
        {
            // Counts are taken before the new accounts are added, so the checks hold however many
            // accounts other tests have left.
            int registered = Business.GetNumberOfRegisteredUserAccounts();
            int active = Business.GetNumberOfActiveRegisteredUserAccounts();
            IUserAccount activeAccount = TestEnvironment.NewAccount();
            IUserAccount inactiveAccount = TestEnvironment.NewAccount();
            TestEnvironment.Sql("UPDATE UserAccount SET IsActive = 0 WHERE Id = " + inactiveAccount.Id);

            Assert.Equal(registered + 2, Business.GetNumberOfRegisteredUserAccounts());
            Assert.Equal(active + 1, Business.GetNumberOfActiveRegisteredUserAccounts());
            int[] all = Ids(Business.GetAllUserAccounts());
            int[] activeIds = Ids(Business.GetAllActiveUserAccounts());
            int[] inactiveIds = Ids(Business.GetAllInactiveUserAccounts());
            Assert.Equal(registered + 2, all.Length);
            Assert.Equal(active + 1, activeIds.Length);
            // The inactive count is derived from the earlier counts. For example, with 10
            // registered and 7 active before, there are 12 and 8 afterwards, so 10 − 7 + 1 = 4
            // inactive.
            Assert.Equal(registered - active + 1, inactiveIds.Length);
            Assert.Contains(activeAccount.Id, all);
            Assert.Contains(inactiveAccount.Id, all);
            Assert.Contains(activeAccount.Id, activeIds);
            Assert.DoesNotContain(inactiveAccount.Id, activeIds);
            Assert.Contains(inactiveAccount.Id, inactiveIds);
            Assert.DoesNotContain(activeAccount.Id, inactiveIds);
        }

        [Fact]
        public void WithoutALicenceNoAccountIsRegisteredAndNoDirectoryAuthenticationPasses()
        {
            // With no licence file, the check fails and zero licences are reported. Both of the
            // refusals below depend on this.
            Assert.False(Business.CheckLicenseFile());
            Assert.Equal(0, Business.GetNumberOfLicenses());

            IUserAccount account = Business.CreateUserAccount();
            account.DomainName = TestEnvironment.Domain;
            account.UserName = "unlicensed";
            account.EmailAddress = "unlicensed@example.com";
            BusinessLogicLayerException refusal = Assert.Throws<BusinessLogicLayerException>(() => account.Save());
            Assert.Equal((long)BLLErrorCode.MaxNumberOfActiveRegisteredAccountUsersExceeded, refusal.ErrorCode);
            // Counting by name or by Id confirms that the refused Save wrote no row under either.
            Assert.Equal(0, TestEnvironment.Count("SELECT COUNT(*) FROM UserAccount WHERE UserName = 'unlicensed' OR Id = " + account.Id));

            IUserAccount existing = TestEnvironment.NewAccount();
            // The password is built from the user name after its first four characters: for user7
            // it is pw7.
            string password = "pw" + existing.UserName.Substring("user".Length);
            // Authentication raises BadLicenseFile rather than returning a failed result.
            refusal = Assert.Throws<BusinessLogicLayerException>(() => existing.Authenticate(AuthenticationType.AccountManagementService, password));
            Assert.Equal((long)BLLErrorCode.BadLicenseFile, refusal.ErrorCode);
        }

        [Fact]
        public void AChangedAccountIsStoredAndTheRegistryUpdateIsAnnounced()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(account, "Rex", "Paris");
            string address = "changed" + account.Id + "@example.com";
            account.EmailAddress = address;
            account.IsActive = false;
            // The message count is noted first, so Skip(messages) searches only mail sent by this
            // Save.
            int messages = TestEnvironment.Smtp.Messages.Count;

            string log = TestEnvironment.CaptureTrace(account.Save);

            Assert.Equal(1, TestEnvironment.Count("SELECT COUNT(*) FROM UserAccount WHERE IsActive = 0 AND EmailAddress = '" + address + "' AND Id = " + account.Id));
            // The trailing space stops a longer account text that merely starts with this one from
            // matching.
            Assert.Contains("UpdateUserAccountRegistry " + account + " ", log);
            Assert.Contains(TestEnvironment.Smtp.Messages.Skip(messages), m => m.Contains("Your registration changed") && m.Contains(address));
        }

        [Fact]
        public void AnswersRegisteredBeforeTheQuestionOptionsChangedAreDeleted()
        {
            IUserAccount stale = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(stale, "Rex", "Paris");
            // Backdating this account's history rows with ActionId 4 is the only difference
            // between stale and fresh, which register the same answers.
            TestEnvironment.Sql("UPDATE UserAccountHistory SET ActionDate = '2000-01-01 00:00:00' WHERE ActionId = 4 AND UserAccountId = " + stale.Id);
            IUserAccount fresh = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(fresh, "Rex", "Paris");
            // Both accounts are looked up again so that they are read after the history change.
            stale = Find(stale);
            fresh = Find(fresh);

            Assert.False(stale.IsChallengePolicyValid);
            Assert.True(fresh.IsChallengePolicyValid);
            // Updating the status deletes both of stale's answers. Fresh keeps its two, as the
            // counts below show.
            stale.UpdateRegistrationStatus();
            fresh.UpdateRegistrationStatus();
            Assert.Equal(0, TestEnvironment.Count("SELECT COUNT(*) FROM QuestionAnswer WHERE UserAccountId = " + stale.Id));
            Assert.Equal(2, TestEnvironment.Count("SELECT COUNT(*) FROM QuestionAnswer WHERE UserAccountId = " + fresh.Id));
        }

        [Fact]
        public void ARemovedAccountLeavesNoRowAnswersOrHistory()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(account, "Rex", "Paris");

            // The account removed is a newly looked-up copy, not the one the test created. The
            // checks then find no account row, answers or history left for its Id.
            Find(account).Remove();

            Assert.Null(Find(account));
            Assert.Equal(0, TestEnvironment.Count("SELECT COUNT(*) FROM UserAccount WHERE Id = " + account.Id));
            Assert.Equal(0, TestEnvironment.Count("SELECT COUNT(*) FROM QuestionAnswer WHERE UserAccountId = " + account.Id));
            Assert.Equal(0, TestEnvironment.Count("SELECT COUNT(*) FROM UserAccountHistory WHERE UserAccountId = " + account.Id));
        }
    }
}
