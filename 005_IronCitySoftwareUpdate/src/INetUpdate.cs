/*
 * Turns an update manifest XML stream into UpdateManifest records and defines the arguments for
 * SoftwareUpdate's status event. ProcessManifestFile reads each UpgradePackage element into one
 * record. Each record holds the product name, publish date, version, platform, install parameters
 * and a language-keyed table of download URLs. A package that fails to parse is traced and dropped
 * while the others are kept. A failure of the document as a whole yields an empty list.
 */
namespace IronCity.SoftwareUpdate
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using System.Globalization;

    /// <summary>
    /// One upgrade package from the manifest; the private constructor means instances come only
    /// from ProcessManifestFile.
    /// </summary>
    internal class UpdateManifest
    {
        private UpdateManifest() { }

        public string ProductName { get; private set; }
        public DateTime PublishDate { get; private set; }
        public Version UpdateVersion { get; private set; }
        public string PlatformType { get; set; }
        public string InstallParameters { get; set; }
        /// <summary>
        /// Keys are language names compared ignoring case, so "EN-us" finds an "en-US" entry;
        /// values are absolute installer URIs.
        /// </summary>
        public IDictionary<string, Uri> DownloadLocations { get; private set; }

        /// <summary>
        /// Packages come back in document order, and SoftwareUpdate's choice of update depends on
        /// that order. Disposing the StreamReader also disposes manifestDocument.
        /// </summary>
        public static IEnumerable<UpdateManifest> ProcessManifestFile(Stream manifestDocument)
        {
            List<UpdateManifest> manifestList = new List<UpdateManifest>();
            try
            {
                using (StreamReader reader = new StreamReader(manifestDocument))
                {
                    foreach (XElement upgradePackageElement in XDocument.Load(reader).Descendants("UpgradePackage"))
                    {
                        try
                        {
                            // A missing attribute makes Attribute return null and .Value throw,
                            // and a bad date or version string throws as well; all of these land
                            // in the per-package catch. The date uses the invariant culture, so
                            // parsing does not vary with the machine's locale.
                            UpdateManifest manifest = new UpdateManifest
                            {
                                ProductName = upgradePackageElement.Attribute("ProductName").Value,
                                PublishDate = DateTime.Parse(upgradePackageElement.Attribute("Date").Value,
                                                System.Globalization.CultureInfo.InvariantCulture),
                                UpdateVersion = new Version(upgradePackageElement.Attribute("Version").Value),
                                PlatformType = upgradePackageElement.Attribute("Platform").Value
                            };

                            var downloadLocationDict = new Dictionary<string, Uri>(StringComparer.CurrentCultureIgnoreCase);
                            // Every descendant under InstallURL is read as a download entry and
                            // must carry a Language attribute. Dictionary.Add throws on a repeated
                            // language (in any case), which skips the whole package.
                            foreach (var downloadURLElement in upgradePackageElement.Element("InstallURL").Descendants())
                            {
                                var language = downloadURLElement.Attribute("Language").Value;
                                var uri = new Uri(downloadURLElement.Value);
                                downloadLocationDict.Add(language, uri);
                            }
                            manifest.DownloadLocations = downloadLocationDict;
                            // InstallParameters is required: without that element the package is
                            // skipped like any other parse failure.
                            manifest.InstallParameters = upgradePackageElement.Element("InstallParameters").Value;
                            manifestList.Add(manifest);
                        }
                        catch (Exception xmlEx)
                        {
                            Trace.TraceInformation("Failed to parse upgrade package - " + xmlEx.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing the list makes a document-level failure, such as malformed XML, return
                // an empty sequence.
                Trace.TraceError("Exception caught while processing manifest document - " + ex.Message);
                manifestList.Clear();
            }

            return manifestList;
        }
    }

    public class UpdateStatusArgs : EventArgs
    {
        public UpdateStatusArgs() { }

        public SoftwareUpdateStatus Status { get; set; }
        public Version UpdateVersion { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool Indeterminate { get; set; }
        public decimal DownloadCompletionPercentage { get; set; }
        public uint DownloadRate { get; set; }
    }
}
