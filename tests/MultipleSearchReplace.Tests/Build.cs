using System;
using System.Diagnostics;
using System.IO;

// The main program is a single instance on the machine: one window test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
		public static int RunProcess(string exe, string[] args, string home, out string output, string answer = null)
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
			if (answer != null)
				psi.EnvironmentVariables["ANSWER"] = answer;
			if (home != null)
			{
				psi.EnvironmentVariables["HOME"] = home;
				psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
			}
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			using (Process p = new Process())
			{
				p.StartInfo = psi;
				System.Threading.CountdownEvent ended = new System.Threading.CountdownEvent(2);
				p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (text) text.AppendLine(e.Data); else ended.Signal(); };
				p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (text) text.AppendLine(e.Data); else ended.Signal(); };
				p.Start();
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				if (!p.WaitForExit(120000))
				{
					p.Kill();
					lock (text) throw new TimeoutException(exe + " did not end; it printed:\n" + text);
				}
				// A program that the run started may keep the output open after the run ended.
				ended.Wait(5000);
				lock (text) output = text.ToString();
				return p.ExitCode;
			}
		}

		/// <summary>
		/// Runs the main program from the command line, with its settings in home.
		/// </summary>
		public static int RunMain(string home, out string output, params string[] args)
		{
			return RunProcess(Path.Combine(OutDir, "MultipleSearchReplace.exe"), args, home, out output);
		}

		/// <summary>
		/// Starts the main window through Program.Main in a new process and runs one scenario of
		/// tests/WindowDriver on it; message boxes are answered with the button answer.
		/// </summary>
		public static int RunWindow(string scenario, string home, out string output, string answer, params string[] args)
		{
			string[] all = new string[args.Length + 1];
			all[0] = scenario;
			args.CopyTo(all, 1);
			return RunProcess(Path.Combine(OutDir, "WindowDriver.exe"), all, home, out output, answer);
		}
	}
}
