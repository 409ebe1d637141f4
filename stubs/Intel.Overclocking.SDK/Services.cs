// Stand-in for the event, process-launch and trust-verification parts of the outside overclocking
// SDK. The process library really starts processes; the verifier checks Authenticode signers with
// what .NET offers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Intel.Overclocking.SDK.Event
{
    public interface IEventBroadcastLibrary
    {
        void Initialize();
    }

    public class EventBroadcastLibrary : IEventBroadcastLibrary
    {
        public static EventBroadcastLibrary Instance { get; } = new EventBroadcastLibrary();

        public void Initialize()
        {
        }
    }
}

namespace Intel.Overclocking.SDK.ProcessLauncher
{
    public interface IProcessLibrary
    {
        Process LaunchProcess(string path, string args, uint flags);
    }

    public class ProcessLibrary : IProcessLibrary
    {
        private const uint HideWindow = 0x1;

        /// <summary>Starts the program; flag 0x1 hides its window. Throws when it cannot start.</summary>
        public Process LaunchProcess(string path, string args, uint flags)
        {
            var info = new ProcessStartInfo(path, args ?? string.Empty) { UseShellExecute = false, CreateNoWindow = (flags & HideWindow) != 0 };
            return Process.Start(info);
        }
    }
}

namespace Intel.Overclocking.SDK.SoftwareTrustVerification
{
    public class SoftwareTrustVerification
    {
        private readonly List<X509Certificate2> trusted;

        public SoftwareTrustVerification(IEnumerable<byte[]> trustedCertificates)
        {
            trusted = trustedCertificates.Select(data => new X509Certificate2(data)).ToList();
        }

        /// <summary>True when the file carries an Authenticode signer certificate.</summary>
        public bool VerifyFileSignature(FileStream file)
        {
            return Signer(file) != null;
        }

        /// <summary>True when the signer's chain holds one of the trusted certificates.</summary>
        public bool VerifyFileTrustChain(FileStream file)
        {
            var signer = Signer(file);
            if (signer == null)
            {
                return false;
            }

            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.ExtraStore.AddRange(trusted.ToArray());
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                if (!chain.Build(signer))
                {
                    return false;
                }
                return chain.ChainElements.Cast<X509ChainElement>().Any(e => trusted.Any(t => t.Thumbprint == e.Certificate.Thumbprint));
            }
        }

        private static X509Certificate2 Signer(FileStream file)
        {
            try
            {
                return new X509Certificate2(X509Certificate.CreateFromSignedFile(file.Name));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
