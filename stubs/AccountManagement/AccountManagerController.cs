// A stand-in for the account management service's controller, written for this project.
// It works on a small in-memory directory loaded from a text file, one account a line:
//   domain|user|password|locked(yes/no)|SID|Full Name     ('#' starts a comment line)
using System;
using System.Collections;
using System.IO;

namespace Quariza.AccountManagement
{
    public class AccountManagerController : MarshalByRefObject
    {
        private Hashtable m_Accounts = new Hashtable();
        private string m_DomainName = "";

        public AccountManagerController(string directoryFile)
        {
            foreach (string line in File.ReadAllLines(directoryFile))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                string[] fields = line.Split('|');
                if (m_Accounts.Count == 0)
                    m_DomainName = fields[0];
                m_Accounts[Key(fields[0], fields[1])] = fields;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void ResetPassword(string domain, string user, string newPassword)
        {
            lock (m_Accounts)
            {
                Find(domain, user)[2] = newPassword;
                Console.WriteLine("ResetPassword " + domain + @"\" + user);
            }
        }

        public void UnlockAccount(string domain, string user)
        {
            lock (m_Accounts)
            {
                Find(domain, user)[3] = "no";
                Console.WriteLine("UnlockAccount " + domain + @"\" + user);
            }
        }

        public bool IsAccountLocked(string domain, string user)
        {
            lock (m_Accounts)
                return string.Compare(Find(domain, user)[3], "yes", true) == 0;
        }

        // 0: password right, 2: password wrong, 1: the directory lacks the account
        public int AuthenticateUser(string domain, string user, string password)
        {
            lock (m_Accounts)
            {
                string[] account = (string[])m_Accounts[Key(domain, user)];
                if (account == null)
                    return 1;
                return account[2] == password ? 0 : 2;
            }
        }

        public string GetUserSID(string domain, string user)
        {
            lock (m_Accounts)
                return Find(domain, user)[4];
        }

        public string GetUserFullName(string domain, string user)
        {
            lock (m_Accounts)
                return Find(domain, user)[5];
        }

        public string GetDomainName()
        {
            return m_DomainName;
        }

        public void SendEMailNotification(string recipient, string subject, string body)
        {
            Console.WriteLine("SendEMailNotification to=" + recipient + " subject=" + subject + " body=" + body.Replace("\r", "").Replace("\n", @"\n"));
        }

        private string[] Find(string domain, string user)
        {
            string[] account = (string[])m_Accounts[Key(domain, user)];
            if (account == null)
                throw new AccountManagementException("Unknown account " + domain + @"\" + user);
            return account;
        }

        private static string Key(string domain, string user)
        {
            return (domain + @"\" + user).ToLowerInvariant();
        }
    }
}
