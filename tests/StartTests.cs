/*
 * Checks in one unlock that the listeners named in the shared configuration and the trace logger
 * all react: one SMTP mail, a WORKORDER line on the console, and an AccountUnlock trace line.
 */
using Quariza.UAMS.BusinessLogic;
using Xunit;

namespace Quariza.UAMS.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheListenersNamedInTheConfigurationAndTheLoggerHearAnEvent()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            int messages = TestEnvironment.Smtp.Messages.Count;
            string log = null;
            // The trace capture is nested in the console capture, so a single unlock fills both
            // outputs.
            string output = TestEnvironment.CaptureConsole(() => log = TestEnvironment.CaptureTrace(account.Unlock));

            Assert.Equal(messages + 1, TestEnvironment.Smtp.Messages.Count);
            Assert.Contains("Your account was unlocked", TestEnvironment.Smtp.Messages[messages]);
            Assert.Contains("WORKORDER", output);
            Assert.Contains("AccountUnlock " + account.DomainName + @"\" + account.UserName + " Successful", log);
        }
    }
}
