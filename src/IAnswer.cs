/*
 * Contract for an answer's text and its link to a question-answer.
 */
namespace Quariza.UAMS
{
	public interface IAnswer
	{
		string Text { get; set; }

		void Init( string text );
		void _SetParent( IQuestionAnswer parent );
	}
}
