/*
 * Contract for loading every question group.
 */
namespace Quariza.UAMS
{
	public interface IQuestionGroupsManager
	{
		IQuestionGroups GetAllQuestionGroups();
	}
}
