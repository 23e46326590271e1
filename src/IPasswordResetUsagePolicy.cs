/*
 * Persistable contract holding a maximum reset count, a usage time interval and a lockout period,
 * all set through Init.
 */
namespace Quariza.UAMS
{
	public interface IPasswordResetUsagePolicy : IPersistable
	{
		int MaxNumberOfResets { get; set; }
		int UsageTimeInterval { get; set; }
		int LockOutPeriod { get; set; }

		void Init( int nMaxNumberOfResets, int nUsageTimeInterval, int nLockOutPeriod );
	}
}
