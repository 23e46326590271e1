/*
 * Builds the question groups for the challenge policy, using the active questions and the
 * UserAccount/ChallengePolicy settings. When the user chooses the questions, each of
 * NumberOfQuestions groups holds the full active list; otherwise each group holds a single
 * question, taken from the first NumberOfQuestions active questions. When there are fewer active
 * questions than NumberOfQuestions, the result is an empty set of groups.
 */
using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
    public class QuestionGroupsManager : IQuestionGroupsManager
    {
        private IQuestionManager m_QuestionManager;
        private Utils.IConfiguration m_Configuration;

        public QuestionGroupsManager(Utils.IConfiguration configuration)
        {
            m_Configuration = configuration;
            m_QuestionManager = new QuestionManager(configuration);
        }

        public IQuestionGroups GetAllQuestionGroups()
        {
            IQuestions questions;
            IQuestionGroups questionGroups = new QuestionGroups();
            // The cast requires the configuration section to be a UserAccountConfig.
            UserAccountConfig userAccountConfig = (UserAccountConfig)m_Configuration.GetConfig("UserAccount/ChallengePolicy");

            //If we are letting the user choose the questions, then we just want to send all questions in
            //Otherwise we want to send the questions to choose from.
            if (userAccountConfig.UserChoosesQuestions)
            {
                questions = m_QuestionManager.GetAllActiveQuestions();
                // With 5 active questions and NumberOfQuestions 3, three groups are added, and all
                // of them refer to the same collection object.
                if (questions != null && questions.Count > 0 && questions.Count >= userAccountConfig.NumberOfQuestions)
                {
                    for (int i = 0; i < userAccountConfig.NumberOfQuestions; ++i)
                    {
                        questionGroups.Add(questions);
                    }
                }
            }
            else
            {
                int i = 0;

                questions = m_QuestionManager.GetAllActiveQuestions();
                if (questions != null && questions.Count > 0 && questions.Count >= userAccountConfig.NumberOfQuestions)
                {
                    foreach (IQuestion question in questions)
                    {
                        IQuestions singleQuestion = new Questions();
                        singleQuestion.Add(question);
                        questionGroups.Add(singleQuestion);
                        // Stops once NumberOfQuestions groups exist: with a value of 3, only the
                        // first three questions in load order are used.
                        if (++i >= userAccountConfig.NumberOfQuestions)
                        {
                            break;
                        }
                    }
                }
            }
            return questionGroups;
        }
    }
}
