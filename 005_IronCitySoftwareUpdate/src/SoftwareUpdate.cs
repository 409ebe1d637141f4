/*
 * Checks a web-hosted manifest for a newer build of a product, downloads the installer for the
 * best-matching language, verifies its signature and launches it. Callers run three steps in
 * order. RunUpdateCheck picks the first newer manifest entry with a usable language and remembers
 * both. DownloadAndVerifyUpdate fetches that entry's file into the temp directory and verifies it.
 * InvokeInstaller re-verifies the ready file and starts it with the manifest's install parameters.
 * All three hold synchLock for their whole run, so they serialize against each other, and they
 * report progress and outcome through StatusUpdate.
 */
namespace IronCity.SoftwareUpdate
{
    using Intel.Overclocking.SDK.SoftwareTrustVerification;
    using Intel.Overclocking.SDK.ProcessLauncher;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Globalization;

    public class SoftwareUpdate
    {
        /// <summary>
        /// DER certificate blobs passed to the trust verifier. When the list is empty only the file
        /// signature is checked; otherwise the trust chain is checked as well.
        /// </summary>
        private readonly List<byte[]> trustedCertificateData = new List<byte[]>();
        private IProcessLibrary processLib;
        /// <summary>
        /// Set by RunUpdateCheck; this is the entry DownloadAndVerifyUpdate fetches.
        /// </summary>
        private UpdateManifest availableUpdateManifest = null;
        /// <summary>
        /// InvokeInstaller acts only when both this and readyUpdatePath are set.
        /// </summary>
        private UpdateManifest readyUpdateManifest = null;
        private string readyUpdatePath = null;
        /// <summary>
        /// Guards manifest state and settings. The lock is re-entrant, so ValidateAvailableUpdate
        /// can take it again while DownloadAndVerifyUpdate or InvokeInstaller already hold it on
        /// the same thread.
        /// </summary>
        private object synchLock = new object();
        private string manifestUrl = null;
        private string productName = null;
        private Version currentProductVersion = null;
        private bool requireDigitallySigned = false;
        private string tempPath;
        /// <summary>
        /// The installer download in progress, kept in a field so CancelDownload can reach it from
        /// another thread.
        /// </summary>
        private WebDownload webDownloader = null;
        private CultureInfo language;
        /// <summary>
        /// Culture name chosen by GetClosestLanguageMatch during the update check;
        /// DownloadAndVerifyUpdate uses it as the key into DownloadLocations.
        /// </summary>
        private string languageMatch;
        private string platform;

        /// <summary>
        /// Create a Software Update object
        /// </summary>
        /// <param name="tempFilePath">Directory to store update manipulation files temporarily</param>
        /// <param name="manifestUrl">URL of the manifest file online</param>
        /// <param name="productName">Name of the installed product</param>
        /// <param name="currentVersion">Version of the currently installed product</param>
        /// <param name="language">Preferred language of the update</param>
        /// <param name="platform">Platform (Win32, Win64)</param>
        public SoftwareUpdate(string tempFilePath, string manifestUrl, string productName, Version currentVersion, CultureInfo language, string platform)
        {
            if (string.IsNullOrEmpty(manifestUrl)) throw new ArgumentException("A manifest URL must be defined", "manifestUrl");
            if (string.IsNullOrEmpty(productName)) throw new ArgumentException("A product name must be defined", "productName");
            if (string.IsNullOrEmpty(tempFilePath)) throw new ArgumentException("A temporary path must be provided", "tempPath");
            if (currentVersion == null) throw new ArgumentNullException("currentVersion");
            if (string.IsNullOrEmpty(platform)) throw new ArgumentException("A platform type must be provided", "platform");

            // if language unspecified, use default equivalent
            if (language == null)
            {
                this.language = new CultureInfo("en");
            }
            else
            {
                this.language = language;
            }

            this.processLib = new ProcessLibrary();

            this.manifestUrl = manifestUrl;
            this.productName = productName;
            this.currentProductVersion = currentVersion;
            // Signature checking starts enabled; callers switch it off only through
            // RequireDigitallySignedBinaries.
            requireDigitallySigned = true;
            this.tempPath = tempFilePath;
            this.platform = platform;
            this.languageMatch = String.Empty;
        }

        /// <summary>
        /// Event that is fired anytime the status of the software update changes
        /// </summary>
        public event EventHandler<UpdateStatusArgs> StatusUpdate;

        /// <summary>
        /// Version of the software updates available for download (null if no updates available)
        /// </summary>
        public Version UpdateVersion { get; private set; }

        /// <summary>
        /// A list of byte arrays containing DER encoded certificates. These certificates must exist on a valid trust list, which is used when verifying software updates
        /// </summary>
        public IList<byte[]> RequiredChainTrustCertificateData
        {
            get
            {
                lock (synchLock)
                {
                    // The field's own list is returned, so certificates the caller adds to it are
                    // used by every later verification; the lock covers only reading the
                    // reference.
                    return this.trustedCertificateData;
                }
            }
        }

        /// <summary>
        /// Whether or not to check if the download files are digitally signed (required for authenticity of the downloaded update)
        /// </summary>
        public bool RequireDigitallySignedBinaries
        {
            get
            {
                lock (synchLock)
                {
                    return this.requireDigitallySigned;
                }
            }

            set
            {
                lock (synchLock)
                {
                    this.requireDigitallySigned = value;
                }
            }
        }

        /// <summary>
        /// Takes no synchLock, because DownloadAndVerifyUpdate holds that lock for the whole
        /// download; a locked cancel could only run after the download had ended.
        /// </summary>
        public void CancelDownload()
        {
            //// No need to lock - thread safety exists internally for download!
            if (webDownloader != null)
            {
                this.webDownloader.CancelDownload();
            }
        }

        /// <summary>
        /// Returns true only when a process was started. With no ready update it returns false
        /// without raising any event.
        /// </summary>
        public bool InvokeInstaller(out Process invokedProcess)
        {
            bool processLaunched = false;
            invokedProcess = null;
            lock (synchLock)
            {
                if (readyUpdateManifest != null && !string.IsNullOrEmpty(this.readyUpdatePath))
                {
                    // A file removed since verification clears the ready state, so
                    // DownloadAndVerifyUpdate must succeed again before another attempt.
                    if (!System.IO.File.Exists(this.readyUpdatePath))
                    {
                        Trace.TraceError("Provided update file {0} does not exist", this.readyUpdatePath);
                        OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.Error });
                        readyUpdateManifest = null;
                        readyUpdatePath = null;
                        return false;
                    }

                    OnStatusUpdate(SoftwareUpdateStatus.VerifyingUpdate, readyUpdateManifest, true);
                    try
                    {
                        // The file stays open with FileShare.Read while it is checked and
                        // launched, so no other handle can open it for writing between
                        // verification and launch.
                        using (FileStream file = new FileStream(this.readyUpdatePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // Check digital signature right before installation
                            if (!ValidateAvailableUpdate(file))
                            {
                                OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.Error });
                                Trace.TraceError("Software update failed verification during update invocation");
                                return false;
                            }

                            OnStatusUpdate(SoftwareUpdateStatus.StartingUpdateProcess, readyUpdateManifest, true);
                            uint createNew = 0x00000010;

                            invokedProcess = processLib.LaunchProcess(this.readyUpdatePath, readyUpdateManifest.InstallParameters, createNew);
                            // A null process leaves the result false and raises no Error event.
                            if (invokedProcess != null)
                            {
                                Trace.TraceInformation("Update process started. PID = {0}, Updater = {1}", invokedProcess.Id, this.readyUpdatePath);
                                processLaunched = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                        OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.Error });
                    }
                }

                return processLaunched;
            }
        }

        /// <summary>
        /// Download the available software update and verify it
        /// </summary>
        /// <returns>True if the update is ready for install, otherwise false</returns>
        public bool DownloadAndVerifyUpdate()
        {
            // Needs a successful RunUpdateCheck first; otherwise availableUpdateManifest is null
            // and the method returns false with no event. The calling thread holds the lock and
            // blocks until the download thread ends.
            lock (synchLock)
            {
                if (availableUpdateManifest != null && availableUpdateManifest.DownloadLocations != null)
                {
                    try
                    {
                        OnStatusUpdateDownloadUpdate(availableUpdateManifest, true, 0.0M, 0);
                        // Must be set before ValidateAvailableUpdate runs, since that method
                        // rejects every file while readyUpdateManifest is null.
                        readyUpdateManifest = availableUpdateManifest;

                        // CreateDirectory does nothing when the directory already exists, so
                        // repeated runs reuse it.
                        Directory.CreateDirectory(this.tempPath);

                        // Try to get an update manifest that matches the language specified
                        Uri outputUri = null;
                        // If no URL is stored under the chosen language, nothing is downloaded and
                        // control falls through to the DownloadError report below.
                        if ((availableUpdateManifest.DownloadLocations.TryGetValue(this.languageMatch, out outputUri)) && (outputUri != null))
                        {
                            // Data is written under a .temp name first. For a URL path ending in
                            // /pkg/Setup.exe, the download goes to Setup.temp in tempPath and is
                            // later renamed to Setup.exe.
                            string downloadFile = Path.Combine(this.tempPath, Path.GetFileNameWithoutExtension(outputUri.LocalPath));
                            downloadFile += ".temp";
                            AcquireStatus result = AcquireStatus.Error;

                            // FileMode.Create truncates any leftover .temp file, and the using
                            // block closes the file before the rename below.
                            using (FileStream file = new FileStream(downloadFile, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                webDownloader = new WebDownload(outputUri.OriginalString, file);
                                webDownloader.AcquireStatusUpdate += (object send, AcquireStatusUpdateArgs args) =>
                                {
                                    // Runs on the download thread, so StatusUpdate handlers
                                    // receive progress reports there. This path takes no lock, so
                                    // it does not wait on the thread blocked in JoinDownload.
                                    this.OnStatusUpdateDownloadUpdate(availableUpdateManifest, args.Indeterminate, args.PercentageComplete, args.DownloadRate);
                                };

                                //// Start download
                                webDownloader.AsyncBeginDownload();
                                result = webDownloader.JoinDownload();
                            }

                            // A cancelled download returns false at once, with no status event and
                            // without renaming the .temp file.
                            if (webDownloader.DownloadCancelled)
                            {
                                return false;
                            }

                            string updateFile = Path.Combine(this.tempPath, Path.GetFileName(outputUri.LocalPath));
                            // File.Move throws when the destination exists, so an earlier file of
                            // the same name is removed first.
                            if (File.Exists(updateFile))
                            {
                                File.Delete(updateFile);
                            }

                            // The rename happens even when the download did not complete; such a
                            // file is deleted below.
                            File.Move(downloadFile, updateFile);
                            using (FileStream updateDownload = new FileStream(updateFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                //// Process download status
                                if (result == AcquireStatus.Completed)
                                {
                                    this.OnStatusUpdate(SoftwareUpdateStatus.VerifyingUpdate, availableUpdateManifest, true);
                                    if (ValidateAvailableUpdate(updateDownload))
                                    {
                                        readyUpdatePath = updateFile;
                                        OnStatusUpdate(SoftwareUpdateStatus.UpdateReadyForInstall, this.readyUpdateManifest, false);
                                        return true;
                                    }
                                    else
                                    {
                                        // After InvalidSignature control falls through, so the
                                        // file is deleted and DownloadError is reported as well.
                                        OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.InvalidSignature });
                                    }
                                }
                            }

                            File.Delete(updateFile);
                        }

                        // Reached by every failure that is neither an exception nor a
                        // cancellation: a missing language URL, an incomplete download or a failed
                        // verification.
                        readyUpdateManifest = null;
                        OnStatusUpdate(SoftwareUpdateStatus.DownloadError, availableUpdateManifest, false);
                    }
                    catch (Exception ex)
                    {
                        // Clearing both fields makes InvokeInstaller return false until a new
                        // download succeeds.
                        Trace.TraceError("Exception caught during update download / verification - " + ex.Message);
                        OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.Error });
                        readyUpdateManifest = null;
                        readyUpdatePath = null;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Pull online manifest file to check for an available software update
        /// </summary>
        /// <returns>True if an update is available, otherwise false</returns>
        public bool RunUpdateCheck()
        {
            // availableUpdateManifest is replaced on each call. A check that finds nothing, or
            // fails, clears any earlier result, and a following DownloadAndVerifyUpdate then
            // returns false.
            lock (synchLock)
            {
                this.availableUpdateManifest = CheckUpdateAvailable();
                if (this.availableUpdateManifest != null && this.availableUpdateManifest.UpdateVersion != null)
                {
                    this.UpdateVersion = this.availableUpdateManifest.UpdateVersion;
                }

                return (this.availableUpdateManifest != null);
            }
        }

        /// <summary>
        /// Replace special unicode characters with plain text equivalents
        /// </summary>
        /// <param name="str">The string contents from xml manifest</param>
        private static string ReplaceSpecialUnicodeCharacters(String str)
        {
            // Copyright Mark
            str = Regex.Replace(str, @"[\u00A9]", "(C)");
            // Registered Trademark Mark
            str = Regex.Replace(str, @"[\u00AE]", "(R)");
            // Trademark Mark
            str = Regex.Replace(str, @"[\u2122]", "(TM)");
            return str;
        }

        private bool ValidateAvailableUpdate(FileStream updateFile)
        {
            lock (synchLock)
            {
                // Returns false whenever readyUpdateManifest is null, even with signing switched
                // off.
                if (readyUpdateManifest != null)
                {
                    //// Stop here if we don't need to verify the download file authenticity
                    if (!this.requireDigitallySigned)
                    {
                        return true;
                    }

                    SoftwareTrustVerification softwareVerification = null;
                    try
                    {
                        // A fresh verifier is built on each call from the current certificate
                        // list, so certificates added since the last call take part. A constructor
                        // failure counts as a failed check.
                        softwareVerification = new SoftwareTrustVerification(this.trustedCertificateData);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Exception caught initializing trust verification library: " + ex.Message);
                        return false;
                    }

                    // Verify file signatures - check this for every file!
                    if (!softwareVerification.VerifyFileSignature(updateFile))
                    {
                        return false;
                    }

                    // If certs exist to validate file, verify that all certificates in the chain are approved and trusted
                    if (this.trustedCertificateData.Count > 0)
                    {
                        if (!softwareVerification.VerifyFileTrustChain(updateFile))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        private UpdateManifest CheckUpdateAvailable()
        {
            // Returns the chosen manifest or null. After CheckingForUpdates, each path reports
            // UpdateAvailable, NoUpdateAvailable or ManifestError.
            UpdateManifest resultManifest = null;

            //// Download online manifest file
            try
            {
                this.OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.CheckingForUpdates, Indeterminate = true });
                using (MemoryStream manifestStream = new MemoryStream())
                {
                    // The manifest is fetched synchronously: the download thread is started and
                    // joined at once.
                    WebDownload download = new WebDownload(this.manifestUrl, manifestStream);
                    download.AsyncBeginDownload();

                    //// Download manifest file and check if download failed
                    if (download.JoinDownload() != AcquireStatus.Completed)
                    {
                        this.OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.ManifestError });
                        return null;
                    }

                    //// Seek to start and read manifest entries
                    manifestStream.Seek(0, SeekOrigin.Begin);

                    //// Take the first newer version that has a matching language
                    foreach (UpdateManifest foundManifest in UpdateManifest.ProcessManifestFile(manifestStream).Where<UpdateManifest>(v => ReplaceSpecialUnicodeCharacters(v.ProductName) == this.productName))
                    {
                        if (currentProductVersion < foundManifest.UpdateVersion)
                        {
                            // languageMatch is overwritten for each newer candidate. After the
                            // loop it belongs to the returned manifest, or it is empty if no
                            // candidate had a usable language.
                            this.languageMatch = GetClosestLanguageMatch(foundManifest);
                            if (!String.IsNullOrEmpty(this.languageMatch))
                            {
                                this.OnStatusUpdate(SoftwareUpdateStatus.UpdateAvailable, foundManifest, false);
                                resultManifest = foundManifest;
                                break;
                            }
                        }
                    }
                }

                //// Report path taken if we haven't exited early with result
                if ((resultManifest == null) || String.IsNullOrEmpty(this.languageMatch))
                {
                    this.OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.NoUpdateAvailable });
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Caught exception during update check - " + ex.Message);
                this.OnStatusUpdate(new UpdateStatusArgs { Status = SoftwareUpdateStatus.ManifestError });
                return null;
            }

            return resultManifest;
        }

        private string GetClosestLanguageMatch(UpdateManifest manifest)
        {
            // Tries the preferred culture, then each parent, then the console fallback UI culture,
            // then "en" and "en-US". With preference "de-AT" and entries "de" and "en", the search
            // stops at the parent "de". An empty result makes CheckUpdateAvailable skip this
            // manifest.
            Trace.TraceInformation("Looking for a language match for {0}", this.language.Name);
            // if this.language is unspecified (""), pick a default language
            if (!String.IsNullOrEmpty(this.language.Name))
            {
                // Check if more specific language matches first
                if (LanguageMatchAvailable(ref manifest, this.language.Name))
                {
                    return this.language.Name;
                }
                // Try falling back to parent cultures
                for (CultureInfo parent = this.language.Parent; (parent != null) && !String.IsNullOrEmpty(parent.Name); parent = parent.Parent)
                {
                    // The parent loop ends at the invariant culture, the root of every parent
                    // chain, whose Name is empty.
                    if (LanguageMatchAvailable(ref manifest, parent.Name))
                    {
                        return parent.Name;
                    }
                }
                // Try falling back to other UI cultures
                CultureInfo consoleMatch = this.language.GetConsoleFallbackUICulture();
                if (consoleMatch != null)
                {
                    if (!String.IsNullOrEmpty(consoleMatch.Name) && LanguageMatchAvailable(ref manifest, consoleMatch.Name))
                    {
                        return consoleMatch.Name;
                    }
                }
            }

            // Default
            if (LanguageMatchAvailable(ref manifest, "en"))
            {
                Trace.TraceInformation("Could not find appropriate language match. Using default english update.");
                return "en";
            }
            else if (LanguageMatchAvailable(ref manifest, "en-US"))
            {
                Trace.TraceInformation("Could not find appropriate language match. Using default US english update.");
                return "en-US";
            }

            Trace.TraceError("Could not find appropriate language match. No default language update available.");
            return String.Empty;
        }

        /// <summary>
        /// The comparison ignores case, as the dictionary's keys do, so TryGetValue finds the
        /// requested name even where it differs in case from the manifest.
        /// </summary>
        private bool LanguageMatchAvailable(ref UpdateManifest manifest, string requestedlanguage)
        {
            if ((manifest != null) && (manifest.DownloadLocations != null))
            {
                foreach (string availableLanguage in manifest.DownloadLocations.Keys)
                {
                    if (String.Compare(requestedlanguage, availableLanguage, true) == 0)
                    {
                        Trace.TraceInformation("Language match found for {0}", requestedlanguage);
                        return true;
                    }
                }
            }

            return false;
        }

        private void OnStatusUpdateDownloadUpdate(UpdateManifest availableUpdate, bool indeterminateProgress, decimal progressPctg, uint downloadRate)
        {
            // Adds the update's date and version so listeners can show which update is
            // downloading; availableUpdate is dereferenced and must not be null.
            OnStatusUpdate(new UpdateStatusArgs
            {
                Status = SoftwareUpdateStatus.DownloadingUpdate,
                UpdateDate = availableUpdate.PublishDate,
                UpdateVersion = availableUpdate.UpdateVersion,
                Indeterminate = indeterminateProgress,
                DownloadCompletionPercentage = progressPctg,
                DownloadRate = downloadRate
            });
        }

        private void OnStatusUpdate(SoftwareUpdateStatus status, UpdateManifest availableUpdate, bool indeterminateProgress)
        {
            // availableUpdate is dereferenced, so callers pass only a manifest already known to be
            // non-null.
            OnStatusUpdate(new UpdateStatusArgs
            {
                Status = status,
                UpdateVersion = availableUpdate.UpdateVersion,
                UpdateDate = availableUpdate.PublishDate,
                Indeterminate = indeterminateProgress
            });
        }

        private void OnStatusUpdate(UpdateStatusArgs args)
        {
            //// Protect the event handler from being null
            var statusUpdateEvent = this.StatusUpdate;
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            if (statusUpdateEvent != null)
            {
                statusUpdateEvent(this, args);
            }
        }
    }

    /// <summary>
    /// JoinDownload returns the last of these that was raised: Completed, Cancelled or Error once a
    /// download has run, and Unknown if nothing was raised.
    /// </summary>
    public enum AcquireStatus
    {
        Unknown,
        SendingRequest,
        Downloading,
        Completed,
        Cancelled,
        Error
    }

    public enum SoftwareUpdateStatus
    {
        NoUpdateAvailable,
        CheckingForUpdates,
        UpdateAvailable,
        UpdateRequired,
        DownloadingUpdate,
        VerifyingUpdate,
        UpdateReadyForInstall,
        StartingUpdateProcess,
        Error,
        InvalidSignature,
        ManifestError,
        DownloadError
    }
}
