/*
 * Contract for user account storage: create, read, update and delete by id, lookup by domain and
 * user name, counts of registered and active accounts, enabled state with its disabled-until time,
 * and listings of all, active or inactive accounts.
 */
using System;

namespace Quariza.UAMS
{
    public interface IUserAccountManager : IBusinessEntityFactory
	{
        IUserAccount Find(int userAccountId);
        void Insert(IUserAccount userAccount);
        void Delete(int userAccountId);
        void Update(IUserAccount userAccount);

        IUserAccount FindUserAccountByDomainAndName(string domain, string userName);

		int GetNumberOfRegisteredUserAccounts();
		int GetNumberOfActiveRegisteredUserAccounts();

        void UpdateEnabled(int userAccountId, bool enabled, DateTime disabledUntil);
        /// <summary>
        /// Both values come back through ref parameters, so callers must pass variables that are
        /// already assigned.
        /// </summary>
        void GetEnabled(int userAccountId, ref bool enabled, ref DateTime disabledUntil);

		IUserAccounts GetAllUserAccounts();
		IUserAccounts GetAllActiveUserAccounts();
		IUserAccounts GetAllInactiveUserAccounts();

		void DeleteAnswersForUserAccount( int userAccountId );

		string GetDomainName();
	}
}
