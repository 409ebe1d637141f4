/*
 * Downloads one URL into a caller-supplied stream on a dedicated thread and reports progress
 * through AcquireStatusUpdate. The constructor validates its inputs and creates the thread.
 * AsyncBeginDownload starts the thread, JoinDownload waits for it and returns the last status
 * raised, and CancelDownload sets a flag the read loop checks. The caller owns the stream: it is
 * written here but never closed or rewound.
 */
namespace IronCity.SoftwareUpdate
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Diagnostics;

    internal class WebDownload
    {
        private object synchLock = new object();
        /// <summary>
        /// Last status sent, written on the download thread; JoinDownload reads it after
        /// Thread.Join, which makes the write visible to the joining thread.
        /// </summary>
        private AcquireStatusUpdateArgs lastArgs = null;
        /// <summary>
        /// Bytes requested per read: 10240.
        /// </summary>
        private const uint BufferSize = 1024 * 10;

        /// <summary>
        /// Creates a WebDownload object
        /// </summary>
        /// <param name="fileUrl">URL of the file to download</param>
        /// <param name="outStream">The stream that should be used to store the downloaded file</param>
        public WebDownload(string fileUrl, Stream outStream)
        {
            if (string.IsNullOrEmpty(fileUrl))
            {
                throw new ArgumentException("fileUrl must not be null or empty", "fileUrl");
            }

            if (outStream == null || !outStream.CanWrite)
            {
                throw new ArgumentException("Provided stream must not be null, and must be writable", "outStream");
            }

            // Only absolute URIs pass; a relative path such as "files/setup.exe" throws.
            if (!Uri.TryCreate(fileUrl, UriKind.Absolute, out downloadUri))
            {
                throw new ArgumentException("fileUrl must be a valid URL", "fileUrl");
            }

            this.outputStream = outStream;
            // The thread is created but not started; no request is made until AsyncBeginDownload.
            this.downloadThread = new Thread(new ThreadStart(AsyncDownload));
            this.cancelDownload = false;
            this.downloadStarted = false;
        }

        public event EventHandler<AcquireStatusUpdateArgs> AcquireStatusUpdate;

        /// <summary>
        /// Stays true once a cancel was requested after start, even if the download had already
        /// finished.
        /// </summary>
        public bool DownloadCancelled
        {
            get { return cancelDownload; }
        }

        public void AsyncBeginDownload()
        {
            lock (synchLock)
            {
                // A second call is ignored, because a Thread can be started only once; each
                // instance therefore downloads once.
                if (!downloadStarted)
                {
                    this.downloadThread.Start();
                    downloadStarted = true;
                }
            }
        }

        public void CancelDownload()
        {
            lock (synchLock)
            {
                // A cancel before the start is ignored, and the download then runs in full.
                if (downloadStarted)
                {
                    cancelDownload = true;
                }
            }
        }

        // Need to join download before acting on result
        public AcquireStatus JoinDownload()
        {
            // A download that was never started is not joined, and the result is then Unknown.
            if (downloadStarted)
            {
                downloadThread.Join();
            }
            AcquireStatus result = AcquireStatus.Unknown;
            if (lastArgs != null)
            {
                result = lastArgs.Status;
            }

            return result;
        }

        private void OnAcquireStatusUpdate(AcquireStatusUpdateArgs args)
        {
            var statusEvent = this.AcquireStatusUpdate;
            //// Cache the last status update so that the final status can be reported upon join
            lastArgs = args;
            if (statusEvent != null)
            {
                statusEvent(this, args);
            }
        }

        private void AsyncDownload()
        {
            try
            {
                //// Setup download
                WebRequest download = WebRequest.Create(downloadUri);
                this.OnAcquireStatusUpdate(new AcquireStatusUpdateArgs { Status = AcquireStatus.SendingRequest, Indeterminate = true });

                //// Handle stream, can either be determined or undetermined depending on whether or not the server
                //// supports content length
                using (WebResponse downloadResponse = download.GetResponse())
                {
                    DateTime start = DateTime.Now;
                    int readBytes = 0;
                    int totalBytesProcessed = 0;
                    // ContentLength is -1 when the server sends no length, which marks progress as
                    // indeterminate. This one args object is updated and resent for every buffer,
                    // so a handler that keeps it sees later values.
                    AcquireStatusUpdateArgs args = new AcquireStatusUpdateArgs { Status = AcquireStatus.Downloading, Indeterminate = (downloadResponse.ContentLength < 0), PercentageComplete = 0.0M };

                    //// Check if download was cancelled before entry
                    if (this.cancelDownload)
                    {
                        this.OnAcquireStatusUpdate(new AcquireStatusUpdateArgs { Status = AcquireStatus.Cancelled });
                        return;
                    }

                    this.OnAcquireStatusUpdate(args);
                    using (Stream downloadStream = downloadResponse.GetResponseStream())
                    {
                        long expected = downloadResponse.ContentLength;
                        byte[] buffer = new byte[WebDownload.BufferSize];
                        // Cancellation is checked before each read, so it takes effect within one
                        // buffer; a read returning 0 marks the end of the response.
                        while (!this.cancelDownload && (readBytes = downloadStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outputStream.Write(buffer, 0, readBytes);
                            totalBytesProcessed += readBytes;
                            double timeDelta = (DateTime.Now - start).TotalSeconds;
                            // The rate is the average since the response arrived: 512000 bytes
                            // after 2 seconds gives 256000 bytes per second.
                            if (timeDelta > 0)
                            {
                                //// Calculate rough bytes/s download speed
                                args.DownloadRate = (uint)((totalBytesProcessed / timeDelta));
                            }

                            // With a known length, 5120 of 20480 bytes gives 25 percent. A zero or
                            // unknown length leaves the percentage at 0 until the Completed event
                            // reports 100.
                            if (expected > 0)
                            {
                                args.PercentageComplete = (totalBytesProcessed / (decimal)expected) * 100.0M;
                                if (args.PercentageComplete > 100.0M)
                                {
                                    //// Reported response length may not actually be what we actually download
                                    Trace.WriteLine(string.Format("Warning - Download status percentage is over 100 percent - Total Read: {0}, Reported Response Length: {1}", totalBytesProcessed, expected));
                                    args.PercentageComplete = 100.0M;
                                }
                            }

                            this.OnAcquireStatusUpdate(args);
                        }
                    }
                }

                //// Handle both cancel case at file exact size, or below expected
                if (this.cancelDownload)
                {
                    this.OnAcquireStatusUpdate(new AcquireStatusUpdateArgs { Status = AcquireStatus.Cancelled });
                }
                else
                {
                    this.OnAcquireStatusUpdate(new AcquireStatusUpdateArgs { Status = AcquireStatus.Completed, PercentageComplete = 100M });
                }
            }
            catch (Exception ex)
            {
                // Any failure, from creating the request to writing the stream, ends as an Error
                // status instead of escaping the thread.
                Trace.TraceError("Exception caught during web download - " + ex.Message);
                this.OnAcquireStatusUpdate(new AcquireStatusUpdateArgs { Status = AcquireStatus.Error });
            }
        }

        /// <summary>
        /// Set by CancelDownload on the caller's thread and read by the download loop; once true,
        /// it stays true.
        /// </summary>
        private bool cancelDownload;
        private bool downloadStarted;
        private Thread downloadThread;
        private Uri downloadUri;
        private Stream outputStream;
    }
}
