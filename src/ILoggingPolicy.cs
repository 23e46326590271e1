/*
 * Logging levels, plus a persistable policy holding the chosen level and a read-only log file
 * path.
 */
namespace Quariza.UAMS
{
	public enum LoggingLevel
	{
		Robust,
		ErrorOnly,
		NoLogging,
	}

	public interface ILoggingPolicy : IPersistable
	{
		LoggingLevel LoggingLevelSetting { get; set; }
		string LogFile { get; }

		void Init(LoggingLevel loggingLevel, string strLogFile);
	}
}
