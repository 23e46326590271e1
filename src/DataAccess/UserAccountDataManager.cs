/*
 * Keeps the UserAccount table. It inserts and fully updates rows, deletes an account together with
 * its history, and looks one up by domain and user name. It also reads and writes the enabled
 * state alone, and gives counts and lists split by IsActive. Insert writes the Id it is given,
 * which callers can take from GetNextId.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The UserAccount table; a row is Id, DomainName, UserName, EmailAddress, IsEnabled, IsActive, DisabledUntil.
    /// </summary>
    public class UserAccountDataManager : BaseDataManager, IUserAccountDataManager
    {
        /// <summary>
        /// Shared by the lookup and the three list queries, so all of them return the same seven
        /// columns.
        /// </summary>
        private const string SelectColumns = "SELECT Id, DomainName, UserName, EmailAddress, IsEnabled, IsActive, DisabledUntil FROM UserAccount";

        public UserAccountDataManager(string connectionString) : base(connectionString)
        {
        }

        public void Insert(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("INSERT INTO UserAccount (Id, DomainName, UserName, EmailAddress, IsEnabled, IsActive, DisabledUntil) " +
                "VALUES (@Id, @DomainName, @UserName, @EmailAddress, @IsEnabled, @IsActive, @DisabledUntil)", parameters);
        }

        public void Update(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE UserAccount SET DomainName = @DomainName, UserName = @UserName, EmailAddress = @EmailAddress, " +
                "IsEnabled = @IsEnabled, IsActive = @IsActive, DisabledUntil = @DisabledUntil WHERE Id = @Id", parameters);
        }

        /// <summary>
        /// Deletes the account's row and its history.
        /// </summary>
        public void Delete(int userAccountId)
        {
            // One call runs both statements with the same @Id, and the history rows go before the
            // account row. Rows in QuestionAnswer stay;
            // QuestionAnswerDataManager.DeleteAnswersForUserAccount removes those.
            ExecuteNonQuery("DELETE FROM UserAccountHistory WHERE UserAccountId = @Id; DELETE FROM UserAccount WHERE Id = @Id",
                Parameters("Id", DataManagerParameterType.Int, userAccountId));
        }

        public DataSet FindUserAccountByDomainAndName(string domain, string userName)
        {
            IDataManagerParameters parameters = new DataManagerParameters();
            parameters.Add("DomainName", new DataManagerParameter(DataManagerParameterType.String, domain));
            parameters.Add("UserName", new DataManagerParameter(DataManagerParameterType.String, userName));
            return GetDataSet(SelectColumns + " WHERE DomainName = @DomainName AND UserName = @UserName", parameters);
        }

        public void UpdateEnabled(IDataManagerParameters parameters)
        {
            // Touches only IsEnabled and DisabledUntil, so the set needs just those two plus Id.
            // Update instead rewrites every column and needs all of them.
            ExecuteNonQuery("UPDATE UserAccount SET IsEnabled = @IsEnabled, DisabledUntil = @DisabledUntil WHERE Id = @Id", parameters);
        }

        public DataSet GetEnabled(int userAccountId)
        {
            return GetDataSet("SELECT IsEnabled, DisabledUntil FROM UserAccount WHERE Id = @Id",
                Parameters("Id", DataManagerParameterType.Int, userAccountId));
        }

        public int GetNumberOfRegisteredUserAccounts()
        {
            return ExecuteScalar("SELECT COUNT(*) FROM UserAccount", null);
        }

        public int GetNumberOfActiveRegisteredUserAccounts()
        {
            // Counts rows with IsActive = 1, while GetNumberOfRegisteredUserAccounts counts every
            // row.
            return ExecuteScalar("SELECT COUNT(*) FROM UserAccount WHERE IsActive = 1", null);
        }

        public DataSet GetAll()
        {
            return GetDataSet(SelectColumns + " ORDER BY Id", null);
        }

        public DataSet GetAllActive()
        {
            return GetDataSet(SelectColumns + " WHERE IsActive = 1 ORDER BY Id", null);
        }

        public DataSet GetAllInactive()
        {
            // A row whose IsActive is NULL is in neither GetAllActive nor GetAllInactive, though
            // GetAll lists it.
            return GetDataSet(SelectColumns + " WHERE IsActive = 0 ORDER BY Id", null);
        }

        public int GetNextId()
        {
            return GetNextId("UserAccount");
        }
    }
}
