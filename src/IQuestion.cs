/*
 * Persistable, identified contract for a question's text, order and active flag.
 */
namespace Quariza.UAMS
{
	public interface IQuestion : 
		IBusinessEntity, 
		IPersistable
	{
		string Text { get; set; }
		int Order { get; set; }
		bool Active { get; set; }

		void Init( int id, string text, int order, bool active );
		void SetOrderToLast();
	}
}
