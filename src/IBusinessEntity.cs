/*
 * Contract for entities identified by a read-only integer Id.
 */
namespace Quariza.UAMS
{
	public interface IBusinessEntity
	{
		int Id { get; }
	}
}
