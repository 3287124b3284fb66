using System;
using System.Diagnostics;
using System.IO;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// Where the programs are built, and how a test starts one of them.
	/// </summary>
	static class Build
	{
		public static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "out"));

		/// <summary>
		/// A program's Main that returns -1 ends with exit code 255 on Linux.
		/// </summary>
		public const int MinusOne = 255;

		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "msr-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Runs an exe of the output folder under Mono and returns its exit code.
		/// </summary>
		public static int RunProcess(string exe, string[] args, string home, out string output)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\"");
			foreach (string a in args)
				psi.Arguments += " \"" + a.Replace("\"", "\\\"") + "\"";
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.RedirectStandardInput = true;
			psi.WorkingDirectory = OutDir;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			if (home != null)
			{
				psi.EnvironmentVariables["HOME"] = home;
				psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
			}
			using (Process p = Process.Start(psi))
			{
				var err = p.StandardError.ReadToEndAsync();
				output = p.StandardOutput.ReadToEnd();
				if (!p.WaitForExit(120000))
				{
					p.Kill();
					throw new TimeoutException(exe + " did not end");
				}
				output += err.Result;
				return p.ExitCode;
			}
		}
	}
}
