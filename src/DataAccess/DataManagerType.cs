/*
 * Names the kinds of data manager; DataManagerFactory.CreateDataManager has a case for every
 * value.
 */
namespace Quariza.UAMS.DataAccess
{
    public enum DataManagerType
    {
        UserAccount,
        ChallengePolicy,
        EMailListener,
        QuestionAnswerDataManager,
        QuestionDataManager,
        UserAccountHistory,
        WorkOrderTemplate,
        PasswordResetUsagePolicy,
        LoggingPolicy,
        EMailTemplate
    }
}
