/*
 * The LogLevel integers map to Disabled 0, Normal 1 and Full 2.
 */
namespace CPC.Engines.Settings
{
	public enum ELoggingLevel { Disabled, Normal, Full }
}
