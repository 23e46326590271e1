/*
 * Reads and writes the ChallengePolicy table. GetPolicy returns seven columns in a fixed order for
 * callers to read by position. Update sets the same settings from named parameters, and because it
 * has no WHERE clause it rewrites every row in the table. It takes the date only when
 * QuestionOptionsUpdated is true, so a false flag keeps the stored date whatever date is passed.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The ChallengePolicy table's row. The question options' update date changes only when
    /// QuestionOptionsUpdated is set.
    /// </summary>
    public class ChallengePolicyDataManager : BaseDataManager, IPolicyDataManager
    {
        public ChallengePolicyDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetPolicy()
        {
            return GetDataSet("SELECT UserChoosesQuestions, NumberOfQuestions, LimitNumberOfChallenges, MaxNumberOfChallenges, " +
                "TimeInterval, LockOutPeriod, QuestionOptionsLastUpdateDate FROM ChallengePolicy", null);
        }

        public void Update(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE ChallengePolicy SET UserChoosesQuestions = @UserChoosesQuestions, NumberOfQuestions = @NumberOfQuestions, " +
                "LimitNumberOfChallenges = @LimitNumberOfChallenges, MaxNumberOfChallenges = @MaxNumberOfChallenges, " +
                "TimeInterval = @TimeInterval, LockOutPeriod = @LockOutPeriod, " +
                "QuestionOptionsLastUpdateDate = CASE WHEN @QuestionOptionsUpdated THEN @QuestionOptionsLastUpdateDate ELSE QuestionOptionsLastUpdateDate END",
                parameters);
        }
    }
}
