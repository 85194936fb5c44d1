/*
 * Returns the integer before the first dot, or the whole string if there is no dot; "3.0" gives 3.
 */
using System;

namespace lorrivik
{
	// Member Visibility.Internal
	internal class VersionParser
	{
		// GetMainVersionNumber
		public static int ParseMajorVersion(string version) {
			int dotPosition = version.IndexOf('.');

			if(dotPosition >= 0)
				return Int32.Parse(version.Substring(0, dotPosition));
			else
				return Int32.Parse(version);
		}
	}
}
