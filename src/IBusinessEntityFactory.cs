namespace Quariza.UAMS
{
	/// <summary>
	/// Contract for managers that supply next ids and create entities.
	/// </summary>
	public interface IBusinessEntityFactory
	{
		int GetNextId();
		IBusinessEntity Create();
	}
}
