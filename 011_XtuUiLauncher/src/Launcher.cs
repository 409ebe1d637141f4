using IronCity.Common;
using System;
using System.ServiceModel;
using System.Threading;

namespace XtuUiLauncher
{
	public sealed class Launcher : IDisposable
	{
		private const string UiLauncherMutexName = @"XtuUiLauncherMutex";

		private const string UiLauncherBindingUri = @"net.pipe://localhost/XtuUiLauncher/Launcher";

		private readonly ServiceHost launcherServiceHost;

		private readonly UiLauncherService launcherInstance = new UiLauncherService();

		private readonly Mutex launcherMutex;

		private Launcher()
		{
			Log.LogInformation(@"Initializing Launcher");

			try
			{
				// Check to make sure the launcher is the current launcher - otherwise we don't need to be the launcher, just pass the arguments to the existing one and exit
				bool isCurrent;
				// With initiallyOwned true, isCurrent is false when another process already holds
				// this named mutex, and that is how a second launcher is detected.
				launcherMutex = new Mutex(true, UiLauncherMutexName, out isCurrent);
				if (!isCurrent)
				{
					Log.LogWarning(@"Mutex already exists - Launcher already running, pass arguments through");

					// Close the mutex
					launcherMutex.Close();

					// Indicate failure
					throw new InvalidOperationException(@"Launcher core already running in another instance");
				}

				// Start the UI Launcher remoting service
				Log.LogInformation(@"Starting launcher remoting service");
				NetNamedPipeBinding launcherBinding = new NetNamedPipeBinding();
				// Passing a ready-made service instance needs InstanceContextMode.Single on
				// UiLauncherService, so every pipe call shares this one object.
				launcherServiceHost = new ServiceHost(launcherInstance);
				launcherServiceHost.AddServiceEndpoint(typeof(IronCity.Core.Client.Launcher.IXtuUiLauncher), launcherBinding, UiLauncherBindingUri);
				launcherServiceHost.Open();

				Log.LogInformation(@"Launcher remoting service started.");
			}
			catch (Exception e)
			{
				Log.LogError(e + "Exception caught attempting to set up launcher remoting service");
				// The constructor threw, so Dispose will never run; release what was opened here,
				// or the pipe endpoint and mutex stay held.
				if (launcherServiceHost != null)
				{
					launcherServiceHost.Close();
					launcherServiceHost = null;
				}

				if (launcherMutex != null)
				{
					launcherMutex.Close();
					launcherMutex = null;
				}

				// Rethrow so TryCreateLauncher reports false.
				throw;
			}
		}

		/// <summary>
		/// Returns false with instance null when the launcher is already running elsewhere or setup
		/// failed.
		/// </summary>
		public static bool TryCreateLauncher(out Launcher instance)
		{
			instance = null;
			try
			{
				instance = new Launcher();
				return true;
			}
			catch
			{
				// Exception already logged - no need to log twice
				return false;
			}
		}

		#region IDisposable implementation

		public void Dispose()
		{
			Log.LogInformation(@"Disposing of Launcher");
			if (launcherMutex != null)
			{
				launcherMutex.Close();
			}

			if (launcherServiceHost != null)
			{
				launcherServiceHost.Close();
			}

			GC.SuppressFinalize(this);
		}

		#endregion // IDisposable implementation
	}
}
