/*
 * A log message pairs its text with an info, warning or error type.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
}
