/*
 * Contract for a sink that takes output one line per LogLine call.
 */
using HPTrim;



namespace HPTrim
{
	public interface ILogger
	{
		void LogLine( string line );
	}
}
