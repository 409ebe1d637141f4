/*
 * Starts programs on request through two calls: a shell execute, which can make the new window
 * topmost, and a start through the process library. Both first resolve the requested path against
 * the folder of the running assembly and refuse anything outside it. Both catch every exception,
 * log it and return false with pid -1.
 */
using Intel.Overclocking.SDK.ProcessLauncher;
using IronCity.Core.Client.Launcher;
using IronCity.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;

namespace XtuUiLauncher
{
	/// <summary>
	/// With a single instance context, one service object, and so one processLauncher, serves every
	/// call.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class UiLauncherService : IXtuUiLauncher
	{
		/// <summary>
		/// The trailing separator makes the prefix check in InLauncherFolder match only whole
		/// folder names: with C:\App\ as the folder, C:\AppX\tool.exe is rejected, though it starts
		/// with C:\App.
		/// </summary>
		private static readonly string LauncherFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;

		private IProcessLibrary processLauncher;

		public UiLauncherService()
		{
			processLauncher = new ProcessLibrary();
		}

		public bool TryShellExecute(string shellExec, string args, bool launchTopMost, out int pid)
		{
			Log.LogInformation(@"TryShellExecute Called - Exec: {0}, Args: {1}", shellExec, args);
			try
			{
				// Shell only a program in the launcher's folder, where PerfTune.exe sits
				shellExec = InLauncherFolder(shellExec);
				Process launched = Process.Start(new ProcessStartInfo(shellExec, args) { UseShellExecute = true });
				if (launched == null)
				{
					Log.LogWarning(@"Did not receive process info from shell execute request - not necessarily a failure, but returning one");
					pid = -1;
					return false;
				}

				if (launchTopMost)
				{
					// Waits until the new process is idle for input, so that its MainWindowHandle
					// has been set before the window is made topmost.
					launched.WaitForInputIdle();
					NativeMethods.SetWindowTopMost(launched.MainWindowHandle);
				}

				pid = launched.Id;
				Log.LogInformation(@"Process shelled - PID: {0}", pid);
				return true;
			}
			catch (Exception e)
			{
				Log.LogError(e + "Exception caught attempting to shell execute command");
				pid = -1;
				return false;
			}
		}

		public bool TryStartProcess(string path, string args, bool suppressWindow, out int pid)
		{
			Log.LogInformation(@"TryStartProcess Called - Path: {0}, Args: {1}, Suppress Window: {2}", path, args, suppressWindow);

			try
			{
				path = InLauncherFolder(path);
				// suppressWindow becomes 1, otherwise 0, for the third argument of LaunchProcess.
				uint windowSudoFlag = suppressWindow ? (uint)1 : (uint)0;
				Process launched = processLauncher.LaunchProcess(path, args, windowSudoFlag);

				// Shouldn't ever go here, but just in case this is probably a recoverable scenario so go ahead and return it without raising an error
				if (launched == null)
				{
					Log.LogWarning(@"Unable to start specified process");
					pid = -1;
					return false;
				}

				pid = launched.Id;
				Log.LogInformation(@"Process started - PID: {0}", pid);
				return true;
			}
			catch (Exception e)
			{
				Log.LogError(e + "Exception caught attempting to start process");
				pid = -1;
				return false;
			}
		}

		/// <summary>The program's full path, resolved against the launcher's folder; throws when it lies outside that folder.</summary>
		private static string InLauncherFolder(string program)
		{
			// Combine keeps a rooted program path as it is, so absolute paths are checked too.
			// GetFullPath collapses "..", so "..\x.exe" resolves outside the folder and throws,
			// which callers turn into false.
			string fullPath = Path.GetFullPath(Path.Combine(LauncherFolder, program));
			if (!fullPath.StartsWith(LauncherFolder, StringComparison.OrdinalIgnoreCase))
			{
				throw new UnauthorizedAccessException(program + " is not in the launcher's folder");
			}

			return fullPath;
		}
	}
}
