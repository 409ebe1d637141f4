using System.ServiceModel;

namespace IronCity.Core.Client.Launcher
{
    /// <summary>Remote calls the UI launcher serves: starting processes on a caller's behalf.</summary>
    [ServiceContract]
    public interface IXtuUiLauncher
    {
        [OperationContract]
        bool TryShellExecute(string shellExec, string args, bool launchTopMost, out int pid);

        [OperationContract]
        bool TryStartProcess(string path, string args, bool suppressWindow, out int pid);
    }
}
