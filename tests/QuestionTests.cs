/*
 * Covers challenge questions and registered answers through the shared BusinessSystem. It lists,
 * creates and changes questions, builds question groups from the configuration, stores answers
 * encrypted and reads them back masked, and authenticates by answers up to the lock-out.
 * Registered and Answer work as a pair. Registered saves answers for questions 1 and 2 and reloads
 * the account, and Answer writes candidate answers into that account's QuestionAnswers and calls
 * Authenticate. Failures reads failure rows straight from the database so the tests can watch the
 * count the lock-out depends on.
 */
using System;
using System.IO;
using System.Linq;
using Quariza.UAMS.BusinessLogic;
using Xunit;

namespace Quariza.UAMS.Tests
{
    public class QuestionTests
    {
        private static IBusinessSystem Business
        {
            get { return TestEnvironment.Business; }
        }

        private static int[] Ids(IQuestions questions)
        {
            // Keeps the collection's order, so comparing two results compares order as well as
            // membership.
            return questions.Cast<IQuestion>().Select(q => q.Id).ToArray();
        }

        /// <summary>A new account with answers for questions 1 and 2, as found again.</summary>
        private static IUserAccount Registered(params string[] answers)
        {
            IUserAccount account = TestEnvironment.NewAccount();
            TestEnvironment.RegisterAnswers(account, answers);
            // Looked up again so the returned account carries its answers as loaded from the
            // database.
            return Business.FindUserAccountByDomainAndName(account.DomainName, account.UserName);
        }

        /// <summary>Gives the answers to the account's questions and authenticates by them.</summary>
        private static bool Answer(IUserAccount account, params string[] answers)
        {
            // answers[i] goes to the i-th registered answer, so callers must give answers in
            // registration order. Authenticate gets null as its second argument because the
            // answers travel in QuestionAnswers.
            for (int i = 0; i < answers.Length; i++)
                account.QuestionAnswers[i].Answer.Text = answers[i];
            return account.Authenticate(AuthenticationType.QuestionAnswer, null);
        }

        private static int Failures(IUserAccount account)
        {
            // Counts the account's history rows of one action and result kind. The tests expect a
            // wrong answer to add one row and a right answer to bring the count back to zero.
            return TestEnvironment.Count("SELECT COUNT(*) FROM UserAccountHistory WHERE ActionId = 2 AND ActionResultId = 1 AND UserAccountId = " + account.Id);
        }

        [Fact]
        public void QuestionsAreListedCreatedFoundAndChanged()
        {
            IQuestions before = Business.GetAllQuestions();
            // TestEnvironment seeds question 3 as inactive. last is the highest order so far,
            // including any questions earlier tests added.
            Assert.Contains(before.Cast<IQuestion>(), q => q.Id == 3 && !q.Active);
            int last = before.Cast<IQuestion>().Max(q => q.Order);

            IQuestion question = Business.CreateQuestion();
            question.Text = "Favourite book?";
            question.Active = true;
            // Expected to set the order to last + 1, as checked after reloading.
            question.SetOrderToLast();
            question.Save();

            IQuestion found = Business.FindQuestion(question.Id);
            Assert.Equal("Favourite book?", found.Text);
            Assert.Equal(last + 1, found.Order);
            Assert.True(found.Active);
            IQuestion[] all = Business.GetAllQuestions().Cast<IQuestion>().ToArray();
            Assert.Equal(before.Count + 1, all.Length);
            // The new question has the highest order, so it is expected to be listed last.
            Assert.Equal(question.Id, all.Last().Id);

            found.Text = "Favourite film?";
            // An order beyond last + 1 is accepted and kept, leaving a gap.
            found.Order = last + 5;
            found.Active = false;
            found.Save();
            found = Business.FindQuestion(question.Id);
            Assert.Equal("Favourite film?", found.Text);
            Assert.Equal(last + 5, found.Order);
            Assert.False(found.Active);
        }

        // Only active questions are offered
        [Fact]
        public void GroupsOfferEveryActiveQuestionOrOneFixedQuestionEach()
        {
            int[] active = Business.GetAllQuestions().Cast<IQuestion>().Where(q => q.Active).Select(q => q.Id).ToArray();
            Assert.DoesNotContain(3, active);
            IQuestionGroups groups = Business.GetQuestionGroups();
            // With the shared configuration, where userChoosesQuestions is yes, two groups are
            // expected. Each lists every active question in the same order.
            Assert.Equal(2, groups.Count);
            foreach (IQuestions group in groups)
                Assert.Equal(active, Ids(group));

            string path = Path.Combine(Path.GetDirectoryName(TestEnvironment.Configuration.Path), "fixed-questions.config");
            // A copy with userChoosesQuestions set to no, loaded into its own BusinessSystem,
            // leaves the shared one unchanged.
            File.WriteAllText(path, File.ReadAllText(TestEnvironment.Configuration.Path).Replace("userChoosesQuestions=\"yes\"", "userChoosesQuestions=\"no\""));
            groups = new BusinessSystem(new Quariza.Utils.Configuration(path)).GetQuestionGroups();
            // Each group then holds one fixed question: the first and second active ones. With
            // only the seeded questions active, active is {1, 2}, giving groups {1} and {2}.
            Assert.Equal(new[] { new[] { active[0] }, new[] { active[1] } }, groups.Cast<IQuestions>().Select(Ids));
        }

        // A question twice is refused
        [Fact]
        public void RegisteredAnswersAreStoredEncryptedRecordedAnnouncedAndReadBackMasked()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            string log = TestEnvironment.CaptureTrace(() => TestEnvironment.RegisterAnswers(account, "Rex", "Paris"));

            // The trailing space keeps the check from matching a line for another account whose
            // text merely starts with this one's.
            Assert.Contains("RegisterUserAccount " + account + " ", log);
            string stored = (string)TestEnvironment.Sql("SELECT Text FROM QuestionAnswer WHERE ChallengeQuestionId = 1 AND UserAccountId = " + account.Id);
            // The stored text must differ from the plain answer.
            Assert.NotEqual("Rex", stored);
            // Registration writes exactly one history row of this action kind.
            Assert.Equal(1, TestEnvironment.Count("SELECT COUNT(*) FROM UserAccountHistory WHERE ActionId = 4 AND UserAccountId = " + account.Id));
            IQuestionAnswers answers = Business.GetQuestionsAndAnswersForUserAccount(account.Id);
            // Masking shows one asterisk per character: Rex gives three and Paris gives five.
            Assert.Equal(new[] { "***", "*****" }, answers.Cast<IQuestionAnswer>().Select(qa => qa.Answer.Text));

            account = Business.FindUserAccountByDomainAndName(account.DomainName, account.UserName);
            account.QuestionAnswers[1].Answer.Text = "Rome";
            // Saving an account that already has answers is traced as an update, not a
            // registration. Rome then reads back as four asterisks.
            log = TestEnvironment.CaptureTrace(account.Save);
            Assert.Contains("UpdateUserAccountRegistry " + account + " ", log);
            Assert.Equal("****", Business.GetQuestionsAndAnswersForUserAccount(account.Id)[1].Answer.Text);

            IQuestionAnswer twice = Business.CreateQuestionAnswer();
            twice.QuestionId = 1;
            twice.Order = 3;
            // Order 3 is unused, so only the question id clashes with an existing answer.
            twice.Answer = new Answer { Text = "Tom" };
            // The refusal comes from Add itself, before any Save.
            BusinessLogicLayerException refusal = Assert.Throws<BusinessLogicLayerException>(() => account.QuestionAnswers.Add(twice));
            Assert.Equal((long)BLLErrorCode.DuplicateQuestion, refusal.ErrorCode);
        }

        [Fact]
        public void RightAnswersInAnyCaseAuthenticateAndTheThirdFailureDisablesTheAccount()
        {
            IUserAccount account = Registered("Rex", "Paris");
            Assert.False(Answer(account, "Rex", "Rome"));
            Assert.Equal(1, Failures(account));
            // The comparison ignores case. A success is expected to clear the failure count.
            string log = TestEnvironment.CaptureTrace(() => Assert.True(Answer(account, "REX", "paris")));
            Assert.Contains("Authenticate " + account + " Successful", log);
            Assert.Equal(0, Failures(account));

            Assert.False(Answer(account, "Rex", "Rome"));
            // Two failures in a row leave the account enabled, and the third one disables it.
            Assert.False(Answer(account, "Rex", "Rome"));
            Assert.Equal(2, Failures(account));
            Assert.True(account.IsEnabled);
            log = TestEnvironment.CaptureTrace(() => Assert.False(Answer(account, "Rex", "Rome")));
            Assert.Contains("Authenticate " + account + " Failed", log);
            Assert.False(account.IsEnabled);
            // DisabledUntil is held in UTC, about five minutes ahead. The range is computed after
            // the lock, so the time already passed keeps the value under the upper bound.
            Assert.InRange(account.DisabledUntil, DateTime.UtcNow.AddMinutes(4), DateTime.UtcNow.AddMinutes(5));

            // Once disabled, even right answers throw instead of returning false.
            BusinessLogicLayerException refusal = Assert.Throws<BusinessLogicLayerException>(() => Answer(account, "Rex", "Paris"));
            Assert.Equal((long)BLLErrorCode.UserAccountDisabled, refusal.ErrorCode);
            // A new account with no registered answers fails by returning false, not by throwing.
            Assert.False(TestEnvironment.NewAccount().Authenticate(AuthenticationType.QuestionAnswer, null));
        }

        [Fact]
        public void AFailureBeforeTheChallengeWindowDoesNotCountTowardsTheLockOut()
        {
            IUserAccount account = Registered("Rex", "Paris");
            Answer(account, "Rex", "Rome");
            // Moving the first failure far into the past puts it outside the challenge window.
            TestEnvironment.Sql("UPDATE UserAccountHistory SET ActionDate = '2000-01-01 00:00:00' WHERE ActionId = 2 AND UserAccountId = " + account.Id);
            Answer(account, "Rex", "Rome");
            // Only two failures now fall inside the window, so the account stays enabled until the
            // next one.
            Answer(account, "Rex", "Rome");
            Assert.True(account.IsEnabled);
            Answer(account, "Rex", "Rome");
            Assert.False(account.IsEnabled);
        }

        [Fact]
        public void EveryNewQuestionAnswerGetsAnIdNeverHandedOutBefore()
        {
            int[] created = { Business.CreateQuestionAnswer().Id, Business.CreateQuestionAnswer().Id, Business.CreateQuestionAnswer().Id };
            // Ids differ even for answers that were never saved.
            Assert.Equal(3, created.Distinct().Count());

            IUserAccount account = Registered("Rex", "Paris");
            int[] removed = account.QuestionAnswers.Cast<IQuestionAnswer>().Select(qa => qa.Id).ToArray();
            // Removing the account also removes its answers. The next new id must match none of
            // them, so ids are not reused after deletion.
            account.Remove();
            Assert.DoesNotContain(Business.CreateQuestionAnswer().Id, created.Concat(removed));
        }
    }
}
