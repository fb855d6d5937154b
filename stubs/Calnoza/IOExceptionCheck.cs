// Stand-in for Calnoza.WinForms.IOExceptionCheck, which tells the user why a file could not
// be read or written. Here it reports the failure on the trace output.
using System;
using System.Diagnostics;

namespace Calnoza.WinForms
{
	public static class IOExceptionCheck
	{
		public static void CheckWritingException(Exception e, string fileName)
		{
			Trace.TraceError("Could not write {0}: {1}", fileName, e.Message);
		}

		public static void CheckReadingException(Exception e, string fileName)
		{
			Trace.TraceError("Could not read {0}: {1}", fileName, e.Message);
		}
	}
}
