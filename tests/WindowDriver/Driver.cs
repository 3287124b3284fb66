using System;
using System.Reflection;
using System.Runtime.InteropServices;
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
				// Mono shows the form before it raises Load: wait until Load has begun, then for
				// the UI thread to finish it.
				FieldInfo loaded = typeof(Form).GetField("is_loaded", BindingFlags.NonPublic | BindingFlags.Instance);
				WaitFor(() => frmMain.Instance != null && frmMain.Instance.IsHandleCreated && (bool)loaded.GetValue(frmMain.Instance));
				Window = frmMain.Instance;
				Ui(() => { });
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
			// HOLD=seconds keeps the window open for a screenshot before it closes.
			if (Environment.GetEnvironmentVariable("HOLD") != null) Thread.Sleep(1000 * int.Parse(Environment.GetEnvironmentVariable("HOLD")));
			if (Window != null) Ui(() => Window.Close());
			// The start test checks for this line; other scenarios are judged by what they did.
			if (!ui.Join(30000)) Console.WriteLine("WINDOW DID NOT CLOSE");
			Console.Out.Flush();
			// A window that did not close must not keep the process, and the single instance. Mono's
			// shutdown (Environment.Exit) can race with the single-instance pipe thread and spin
			// forever, so the process ends at once, without the runtime's shutdown.
			_exit(rc);
			return rc;
		}

		[DllImport("libc")]
		private static extern void _exit(int status);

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

		/// <summary>
		/// Clicks a toolbar button or menu item of the main window by its field name.
		/// </summary>
		public static void Click(string name)
		{
			((ToolStripItem)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Window)).PerformClick();
		}

		/// <summary>
		/// Clicks Find and waits until the search has ended.
		/// </summary>
		public static void Find()
		{
			Ui(() => Click("tsbFind"));
			WaitFor(() => !Window.tsbCancel.Visible && NoDialog());
			WaitFor(() => ((ToolStripItem)typeof(frmMain).GetField("tsbFind", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window)).Enabled);
		}

		/// <summary>
		/// The confirmation window of a replace, once it has been shown.
		/// </summary>
		public static Form ConfirmationDialog()
		{
			if (frmReplaceConfirmation.Instance == null) return null;
			return (Form)typeof(frmReplaceConfirmation).GetField("Dialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frmReplaceConfirmation.Instance);
		}

		public static bool ConfirmationVisible()
		{
			return ConfirmationDialog() != null && ConfirmationDialog().Visible;
		}

		/// <summary>
		/// True when no message box is open.
		/// </summary>
		public static bool NoDialog()
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f.GetType().Name == "MessageBoxForm" && f.Visible) return false;
			}
			return true;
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
							if (f.Visible && f is frmPleaseBuy)
							{
								string text = "";
								foreach (Control c in f.Controls)
									if (c is Label) text += c.Text;
								Console.WriteLine("WINDOW: " + f.GetType().Name + ": " + text);
								f.Close();
								return;
							}
							if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
							string answer = Environment.GetEnvironmentVariable("ANSWER");
							Console.WriteLine("MESSAGE: " + GetMessageText(f));
							Button first = null;
							foreach (Control c in f.Controls)
							{
								if (!(c is Button)) continue;
								if (first == null) first = (Button)c;
								if (c.Text.Replace("&", "") == answer) first = (Button)c;
							}
							// A button of a message box that has not been painted yet ignores
							// PerformClick, so its Click is raised directly.
							if (first != null) typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(first, new object[] { EventArgs.Empty });
							return;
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
