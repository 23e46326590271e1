/*
 * Drives password resets, unlocks and answer registrations on accounts from the shared
 * TestEnvironment and checks what the e-mail listener, the Track-It listener and the trace logger
 * produce. Mail is read from the SMTP recorder's Messages list. Console output captured by
 * CaptureConsole carries the SendEMailNotification lines and the WORKORDER lines, and WorkOrders
 * picks out the latter. Where a test switches a shared template or channel off, it switches it
 * back on in a finally block. Tests that must control the help desk requestor use Stranger, or a
 * rewritten copy of the configuration file so the shared one stays untouched.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Quariza.UAMS.BusinessLogic;
using Quariza.Utils;
using Xunit;

namespace Quariza.UAMS.Tests
{
    /// <summary>The e-mail and Track-It listeners and the interaction logger.</summary>
    public class ListenerTests
    {
        /// <summary>A fresh account whose SID the help desk lacks (user1's and user2's it knows).</summary>
        private static IUserAccount Stranger()
        {
            // NewAccount counts up from user1, so this loop discards at most two accounts. The
            // discarded accounts stay inserted in the database, and later NewAccount calls go on
            // from the next number.
            IUserAccount account;
            do
                account = TestEnvironment.NewAccount();
            while (account.UserName == "user1" || account.UserName == "user2");
            return account;
        }

        /// <summary>The work orders the Track-It stand-in committed, one line each.</summary>
        private static string[] WorkOrders(string output)
        {
            // Splitting on LF and trimming a trailing CR gives clean lines for both line-ending
            // styles. Lines keep their printed order, so index 0 is the first work order the
            // listener committed.
            return output.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.StartsWith("WORKORDER")).ToArray();
        }

        [Fact]
        public void AResetMailsTheExpandedSuccessTemplatesAndAFailedResetTheFailureTemplates()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            string address = account.UserName + "@example.com", login = @"TEST\" + account.UserName;
            // Smtp is shared by all tests and already holds earlier mail. Taking the count first
            // makes Messages[messages] the first mail this test causes.
            int messages = TestEnvironment.Smtp.Messages.Count;
            string output = TestEnvironment.CaptureConsole(() => account.ResetPassword("new"));
            // One successful reset is expected to send exactly one mail and print one
            // SendEMailNotification line.
            Assert.Equal(messages + 1, TestEnvironment.Smtp.Messages.Count);
            string mail = TestEnvironment.Smtp.Messages[messages];
            Assert.Contains("To: " + address, mail);
            Assert.Contains("Subject: Your password was reset", mail);
            Assert.Contains("Dear " + account.FullName + ", the password of " + login + " was reset.", mail);
            Assert.Contains("SendEMailNotification to=" + address + " subject=Password reset body=The password of " + login + " (" + account.FullName + ") was reset.", output);

            // Disabling the row until far in the future makes the next reset throw. The failure
            // path is still expected to mail once, using the failure templates.
            TestEnvironment.Sql("UPDATE UserAccount SET IsEnabled = 0, DisabledUntil = '2999-01-01 00:00:00' WHERE Id = " + account.Id);
            // Assert.Throws runs inside CaptureConsole, so the console output of the refused reset
            // is still collected.
            output = TestEnvironment.CaptureConsole(() => Assert.Throws<BusinessLogicLayerException>(() => account.ResetPassword("refused")));
            Assert.Equal(messages + 2, TestEnvironment.Smtp.Messages.Count);
            Assert.Contains("Subject: Your password was not reset", TestEnvironment.Smtp.Messages[messages + 1]);
            Assert.Contains("SendEMailNotification to=" + address + " subject=Password reset failed", output);
        }

        [Fact]
        public void AnInactiveTemplateOrChannelSendsNothing()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            // Both objects come from the shared configuration, and the test expects the listeners
            // to see changes to them without reloading anything.
            EMailTemplateData template = ((EMailListenerConfig)TestEnvironment.Configuration.GetConfig("EMailListener/SMTP")).GetTemplate("SMTP", "OnPasswordReset", "success");
            EMailListenerConfig mapi = (EMailListenerConfig)TestEnvironment.Configuration.GetConfig("EMailListener/MAPI");
            int messages = TestEnvironment.Smtp.Messages.Count;
            template.Active = false;
            mapi.Active = false;
            try
            {
                string output = TestEnvironment.CaptureConsole(() => account.ResetPassword("new"));
                // With the success template and the MAPI channel both off, neither a mail nor a
                // notification line may appear.
                Assert.Equal(messages, TestEnvironment.Smtp.Messages.Count);
                Assert.DoesNotContain("SendEMailNotification", output);
            }
            finally
            {
                // Restoring in finally means a failed assertion cannot leave the shared
                // configuration switched off for the tests that follow.
                template.Active = true;
                mapi.Active = true;
            }
        }

        /// <summary>
        /// Returns the root element, the node that the EMailListenerConfig and
        /// TrackItListenerConfig constructors take.
        /// </summary>
        private static XmlNode Section(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void ATemplateSectionWithAnErrorIsRefusedAndAMissingTemplateIsNull()
        {
            // The same settings element is reused by every SMTP section below. Its credentials are
            // empty strings.
            const string settings = "<GeneralSettings server='localhost' serverUserName='' serverUserPassword='' fromName='F' fromAddress='f@example.com' />";
            const string template = "<EMailTemplate status='success' active='yes'><Subject>S</Subject><Message>M</Message></EMailTemplate>";
            // Refused: an EMailTemplate element that carries only a status attribute.
            Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => new EMailListenerConfig(Section("<SMTP active='yes'>" + settings + "<OnAccountUnlock><EMailTemplate status='success'/></OnAccountUnlock></SMTP>")));
            // Refused: two templates with the same status under one event.
            Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => new EMailListenerConfig(Section("<SMTP active='yes'>" + settings + "<OnAccountUnlock>" + template + template + "</OnAccountUnlock></SMTP>")));
            // Refused: a work order template that has active and Summary but no status attribute.
            Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => new TrackItListenerConfig(Section("<OnAccountUnlock><WorkOrderTemplate active='yes'><Summary>S</Summary></WorkOrderTemplate></OnAccountUnlock>")));

            EMailListenerConfig smtp = new EMailListenerConfig(Section("<SMTP active='yes'>" + settings + "<OnAccountUnlock>" + template + "</OnAccountUnlock></SMTP>"));
            // A lookup needs the system name, event and status all to match. An event with no
            // section, a different system name (MAPI against an SMTP section) and an empty event
            // section each give null rather than an exception.
            Assert.Equal("S", smtp.GetTemplate("SMTP", "OnAccountUnlock", "success").Subject);
            Assert.Null(smtp.GetTemplate("SMTP", "OnPasswordReset", "success"));
            Assert.Null(smtp.GetTemplate("MAPI", "OnAccountUnlock", "success"));
            Assert.Null(new TrackItListenerConfig(Section("<OnAccountUnlock />")).GetTemplate("OnAccountUnlock", "success"));
        }

        [Fact]
        public void ASuccessfulUnlockClosesOneWorkOrderFromTheTemplate()
        {
            // A stranger's SID is unknown to the help desk, so the requestor falls back to Help
            // Desk.
            IUserAccount account = Stranger();
            // The unlock happens outside the capture. The listener is then called directly inside
            // it, so its single work order is the only one in output.
            account.Unlock();
            IUserAccountSubscriberResult result = null;
            string output = TestEnvironment.CaptureConsole(() => result = new TrackItListener(TestEnvironment.Configuration).OnAccountUnlock(account));
            // The expected line is the template with its fields filled in. The id comes from the
            // result's Values, so the test does not depend on how the help desk numbers orders.
            // The notes expand the full name and the login, and a success order ends closed.
            Assert.Equal(new[] { "WORKORDER id=" + result.Values["WorkOrderId"] + " | summary=Self-service account unlock | requestor=Help Desk" +
                " | technician=Help Desk Admin | type=Account/Lockout/Unlock | priority=Low" +
                " | notes=" + account.FullName + @" (TEST\" + account.UserName + ") unlocked the account by self-service." +
                " | hours=0.25 | resolution=Account unlocked by self-service. | closed" }, WorkOrders(output));
        }

        [Fact]
        public void TheLastAllowedResetAddsAMisuseOrderAndARefusedResetOpensAFailureOrder()
        {
            IUserAccount account = Stranger();
            account.ResetPassword("first");
            account.ResetPassword("second");
            // The third reset is the last the usage policy allows (ServiceTests expects the same).
            // It still succeeds, so it yields two orders in this order: the closed success order,
            // then an open high-priority misuse order.
            string[] locked = WorkOrders(TestEnvironment.CaptureConsole(() => account.ResetPassword("third")));
            Assert.Equal(2, locked.Length);
            Assert.Matches(@"summary=Self-service password reset \|.*\| closed$", locked[0]);
            Assert.Matches(@"summary=Self-service password reset misuse \|.*type=Account/Password/Misuse \| priority=High \|.*\| open$", locked[1]);

            // The account is now disabled, so the fourth reset throws. Its one order is the
            // failure template: open, zero hours and an empty resolution.
            string[] refused = WorkOrders(TestEnvironment.CaptureConsole(() => Assert.Throws<BusinessLogicLayerException>(() => account.ResetPassword("fourth"))));
            Assert.Matches(@"summary=Self-service password reset failed \|.*\| hours=0 \| resolution= \| open$", Assert.Single(refused));
        }

        [Fact]
        public void AnInactiveTemplateCreatesNothingAndARequestorFallsBackToTheFallbackUserCreatedWhenMissing()
        {
            IUserAccount stranger = Stranger();
            // user1's row (its SID is John Doe's in the help desk), written again should a test have removed it
            TestEnvironment.Sql("INSERT OR IGNORE INTO UserAccount (Id, DomainName, UserName, EmailAddress) VALUES (101, 'TEST', 'user1', 'user1@example.com')");
            // John Doe is the help desk name this test expects for user1's SID.
            IUserAccount johnDoe = TestEnvironment.Business.FindUserAccountByDomainAndName(TestEnvironment.Domain, "user1");
            string text = File.ReadAllText(TestEnvironment.Configuration.Path).Replace("fallback=\"Help Desk\"", "fallback=\"Night Desk\"");
            // The copy gets a different fallback name, and the OnPasswordReset success work order
            // template is switched off. The pattern keeps the matched prefix through $1 and swaps
            // only the yes value. The \s* lets any whitespace or line break stand between the two
            // elements.
            File.WriteAllText("ListenerTests.config", Regex.Replace(text, "(<OnPasswordReset>\\s*<WorkOrderTemplate status=\"success\" active=)\"yes\"", "$1\"no\""));
            TrackItListener listener = new TrackItListener(new Configuration("ListenerTests.config"));

            // The reset runs outside the capture, so only the listener call below is inspected.
            stranger.ResetPassword("new");
            IUserAccountSubscriberResult result = null;
            string output = TestEnvironment.CaptureConsole(() => result = listener.OnPasswordReset(stranger));
            // A WorkOrderId of -1 is what the listener reports when the template is inactive and
            // no order is created.
            Assert.Equal(-1, result.Values["WorkOrderId"]);
            Assert.Empty(WorkOrders(output));

            stranger.Unlock();
            johnDoe.Unlock();
            // The listener is called for the stranger first, so workOrders[0] is the stranger's
            // order and workOrders[1] is John Doe's.
            output = TestEnvironment.CaptureConsole(() => { listener.OnAccountUnlock(stranger); listener.OnAccountUnlock(johnDoe); });
            string[] workOrders = WorkOrders(output);
            Assert.Equal(2, workOrders.Length);
            // The stranger's unknown SID takes the fallback name from the copied file, while
            // user1's known SID names John Doe as requestor.
            Assert.Contains("| requestor=Night Desk |", workOrders[0]);
            Assert.Contains("| requestor=John Doe |", workOrders[1]);
        }

        [Fact]
        public void TheInteractionLoggerTracesEachEventWithItsAccountAndOutcome()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            string login = @"TEST\" + account.UserName;
            string log = TestEnvironment.CaptureTrace(() =>
            {
                // All three events happen inside one trace capture. After registering, every
                // answer text is overwritten, so the question authentication fails. The reset then
                // still succeeds, because one failure does not disable the account.
                TestEnvironment.RegisterAnswers(account, "a", "b");
                foreach (IQuestionAnswer questionAnswer in account.QuestionAnswers)
                    questionAnswer.Answer.Text = "wrong";
                account.Authenticate(AuthenticationType.QuestionAnswer, "");
                account.ResetPassword("new");
            });
            // The logger writes one line per event with the login, and for authentication and
            // reset it adds the outcome.
            Assert.Contains("RegisterUserAccount " + login, log);
            Assert.Contains("Authenticate " + login + " Failed", log);
            Assert.Contains("PasswordReset " + login + " Successful", log);
        }
    }
}
