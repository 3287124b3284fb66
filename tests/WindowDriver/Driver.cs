using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MultipleSearchReplace;

namespace WindowDriver
{
	/// <summary>
	/// Starts the main program through Program.Main with the given arguments, waits for its
	/// window, runs one scenario of Scenarios on it and closes it. Message boxes are answered
	/// with the button named in the environment variable ANSWER (default: the first one) and
	/// printed as "MESSAGE: text".
	/// </summary>
	static class Driver
	{
		public static frmMain Window;

		[STAThread]
		static int Main(string[] args)
		{
			string scenario = args[0];
			string[] programArgs = new string[args.Length - 1];
			Array.Copy(args, 1, programArgs, 0, programArgs.Length);

			MethodInfo main = typeof(frmMain).Assembly.GetType("MultipleSearchReplace.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			Thread ui = new Thread(() => main.Invoke(null, new object[] { programArgs }));
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();

			int rc = 0;
			try
			{
				WaitFor(() => frmMain.Instance != null && frmMain.Instance.IsHandleCreated && frmMain.Instance.Visible);
				Window = frmMain.Instance;
				Thread closer = new Thread(CloseMessageBoxes);
				closer.IsBackground = true;
				closer.Start();
				typeof(Scenarios).GetMethod(scenario).Invoke(null, null);
			}
			catch (Exception ex)
			{
				Console.WriteLine("SCENARIO FAILED: " + (ex.InnerException ?? ex));
				rc = 1;
			}
			if (Window != null) Ui(() => Window.Close());
			if (!ui.Join(30000)) { Console.WriteLine("WINDOW DID NOT CLOSE"); rc = 2; }
			Console.Out.Flush();
			return rc;
		}

		public static void Ui(Action action)
		{
			Window.Invoke(action);
		}

		/// <summary>
		/// Runs an action that may open a modal dialog, without waiting for it.
		/// </summary>
		public static void UiAsync(Action action)
		{
			Window.BeginInvoke(action);
		}

		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			while (true)
			{
				bool ok = false;
				if (Window != null) Window.Invoke(new Action(() => ok = condition())); else ok = condition();
				if (ok) return;
				if (DateTime.Now > end) throw new TimeoutException("condition not met");
				Thread.Sleep(100);
			}
		}

		private static void CloseMessageBoxes()
		{
			while (true)
			{
				Thread.Sleep(200);
				try
				{
					Window.Invoke(new Action(() =>
					{
						foreach (Form f in Application.OpenForms)
						{
							if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
							string answer = Environment.GetEnvironmentVariable("ANSWER");
							Console.WriteLine("MESSAGE: " + GetMessageText(f));
							foreach (Control c in f.Controls)
							{
								if (c is Button && (answer == null || c.Text.Replace("&", "") == answer))
								{
									((Button)c).PerformClick();
									return;
								}
							}
						}
					}));
				}
				catch (Exception)
				{
				}
			}
		}

		private static string GetMessageText(Form f)
		{
			FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return fi != null ? (string)fi.GetValue(f) : f.Text;
		}
	}
}
