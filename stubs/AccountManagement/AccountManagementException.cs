// A stand-in for the account management service's exception, written for this project.
using System;
using System.Runtime.Serialization;

namespace Quariza.AccountManagement
{
    [Serializable]
    public class AccountManagementException : Exception
    {
        public AccountManagementException(string message) : base(message)
        {
        }

        protected AccountManagementException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
