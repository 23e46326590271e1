/*
 * Persistence states, with Invalid as the zero default, and the contract for objects saved
 * according to that status.
 */
namespace Quariza.UAMS
{
	public enum PersistanceStatus
	{
		Invalid,
		New,
		Clean,
		Dirty,
		Old
	}

	public interface IPersistable
	{
		PersistanceStatus PersistanceStatus { get; }

		void Save();
		void Remove();
		void Insert();
		void Delete();
		void Update();

		void _SetPersistanceStatus( PersistanceStatus persistanceStatus );
	}
}
