using Xunit;

namespace Quariza.UAMS.Tests
{
    public class StartTests
    {
        [Fact]
        public void FindsAnAccountWrittenToTheDatabase()
        {
            IUserAccount account = TestEnvironment.NewAccount();
            Assert.NotNull(account);
            Assert.Equal("User 1", account.FullName);
        }
    }
}
