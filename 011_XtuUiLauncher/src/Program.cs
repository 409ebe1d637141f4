using IronCity.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace XtuUiLauncher
{
	static class Program
	{
		/// <summary>
		/// Kept static because LaunchXtuUi sets tuningUiProcess on a thread-pool thread and Main
		/// reads it after Application.Run returns.
		/// </summary>
		private static Launcher launcherInstance = null;
		private static Process tuningUiProcess = null;

		private static void LaunchXtuUi(string[] args)
		{
			try
			{

				// Try to find XTU to launch
				string xtuExec = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"PerfTune.exe");

				// Null arguments are dropped, and any argument containing a space is wrapped in
				// quotes, e.g. {"a b", "c"} becomes "a b" c.
				ProcessStartInfo psi = new ProcessStartInfo(xtuExec, string.Join(@" ", args.Where(a => a != null).Select(v => v.Contains(' ') ? string.Format(@"""{0}""", v) : v).ToArray()));

				//set process startup information and run the TuningUI process
				tuningUiProcess = Process.Start(psi);

				// Wait until the UI is responsive before updating the foreground window and allowing completion
				tuningUiProcess.WaitForInputIdle();
			}
			catch (Exception e)
			{
				Log.LogError(e + "Exception caught attempting to start the UI process");
			}
			finally
			{
				// Kill the holding form whether there was a failure or whether it was successful
				// Signal to the main form that foreground hack is done and the application should finish
				Log.LogInformation(@"Closing foreground hack form");
				// This ends Application.Run in Main on both success and failure, so Main can never
				// stay blocked on the hidden form.
				Application.Exit();
			}
		}

		/// <summary>
		/// WinForms needs the main thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			Log.Initialize(@"XtuUiLauncher", FileSystemCommon.XtuLogDataDirectory);

			bool isFirst = false;
			try
			{
				// Make sure the launcher is defined before continuing - if not, it means
				// the current process isn't the first process, and the arguments are passed
				// to the first process instead, at which the launch should be handled
				isFirst = Launcher.TryCreateLauncher(out launcherInstance);

				Log.LogInformation(@"Starting the XTU UI");
				// We need to return to Main within 10 seconds - start a UI process
				// to spawn off a separate thread and let us pretend to work

				// Construct a form with the following properties:
				// - No Border		: Don't want a border of any kind
				// - No Taskbar		: If no border, don't need taskbar
				// - Transparent	: Don't display jarring background window
				// - Size 1x1		: Don't need to waste space by making new form larger for no reason
				//
				// This is all for something known as "foreground hack"
				using (Form hidden = new Form())
				{
					hidden.FormBorderStyle = FormBorderStyle.None;
					hidden.ShowInTaskbar = false;
					hidden.Opacity = 0;
					// The form is fully transparent and 1x1, so it owns the foreground without
					// anything visible.
					hidden.Size = new System.Drawing.Size(1, 1);
					// Start only once the form is shown: an Exit before Run starts would leave Run waiting forever
					hidden.Shown += (sender, e) => ThreadPool.QueueUserWorkItem((ctx) => LaunchXtuUi(args));

					// Setup form and let it wait for the spawned thread to
					// terminate to close
					Application.Run(hidden);
				}

				// If the launcher isn't defined (is the second instance), then it either failed or could
				// not own the mutex - either way, nothing left to do
				if (!isFirst)
				{
					// Return early instead of throwing and letting the next level exception handler
					// take care of it - this is expected as all it needed to do was hand arguments to
					// the listening process - it should only log if something goes _wrong_.
					Log.LogInformation("Not current instance of the launcher, or error initializing - Exiting launcher immediately");
					// A second instance still starts the UI above, but it returns -2 without
					// waiting, which keeps it apart from the -1 failure code.
					return -2;
				}

				// Wait for process to complete then return the exit code to the shell, that's about all we care about at this point
				tuningUiProcess.WaitForExit();

				// tuningUiProcess is only set once Process.Start returns, and Application.Exit
				// runs after that, so it is assigned by the time control reaches here.
				Log.LogInformation(@"Xtu UI Process Completed - Returning Exit Code {0}", tuningUiProcess.ExitCode);
				return tuningUiProcess.ExitCode;
			}
			catch (Exception e)
			{
				// -1 covers any failure in this block, including a UI process that was never
				// started.
				Log.LogError(e + "Unhandled exception caught");
				return -1;
			}
			finally
			{
				// This runs on every exit path, so the mutex and pipe endpoint are freed even on
				// error or early return.
				if (launcherInstance != null)
				{
					// Initiate the disposal of the UI launcher interface
					launcherInstance.Dispose();
					launcherInstance = null;
				}
			}
		}
	}
}
