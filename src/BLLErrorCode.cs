/*
 * Business-layer error codes numbered upward from 6000, so UserAccountDisabled is 6001.
 */
namespace Quariza.UAMS
{
    public enum BLLErrorCode
    {
        Unexpected = 6000,
        UserAccountDisabled,
        MaxNumberOfActiveRegisteredAccountUsersExceeded,
        BadLicenseFile,
        DuplicateQuestion,
        UserAccountNotAuthorized
    }
}
