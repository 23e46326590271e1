/*
 * A list of question lists; QuestionGroupsManager builds one group for each answer slot, holding
 * the questions offered for that slot.
 */
using System.Collections;
using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{
    public class QuestionGroups : CollectionBase, IQuestionGroups
    {
        public QuestionGroups()
		{
		}
        

		public IQuestions this[int index]
		{
			get 
            {
				return (IQuestions)List[index];
			}
		}

        public int Add(IQuestions questions)
		{
			return List.Add(questions);
		}

        public void Remove(int index)
		{
		}

    }
}
