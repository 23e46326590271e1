/*
 * Stores user accounts. It covers insert, full update and delete, lookup by domain and user name,
 * and the enabled state on its own. It also gives counts of all and of active accounts, and lists
 * of all, active and inactive accounts.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IUserAccountDataManager
    {
        void Insert(IDataManagerParameters parameters);
        void Update(IDataManagerParameters parameters);
        void Delete(int userAccountId);
        DataSet FindUserAccountByDomainAndName(string domain, string userName);
        void UpdateEnabled(IDataManagerParameters parameters);
        DataSet GetEnabled(int userAccountId);
        int GetNumberOfRegisteredUserAccounts();
        int GetNumberOfActiveRegisteredUserAccounts();
        DataSet GetAll();
        DataSet GetAllActive();
        DataSet GetAllInactive();
        int GetNextId();
    }
}
