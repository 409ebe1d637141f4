/*
 * Sends HTTP POST requests with an empty form body to a server on localhost, and keeps the escaped
 * URL, the decoded reply and a status string in fields. It also converts to and from JSON with
 * DataContractJsonSerializer and reads the foreground window's title. Callers set iPortNumber and
 * sAbsolutePath and call Connection_WebServer. On a true result they read sResponseData, which
 * JsonDeserialize can turn into an object such as SomeDataClass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using System.Text;

namespace GE73_Sync
{
    class _WebClient
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd,
                                      StringBuilder text, int count);
        /// <summary>
        /// The constructor sets it to 0, so it must be assigned before connecting.
        /// </summary>
        public int iPortNumber { get; set; }
        /// <summary>
        /// Placed between the port and the query with no separator added, so it should begin with
        /// "/".
        /// </summary>
        public string sAbsolutePath { get; set; }
        /// <summary>
        /// Both are reset at the start of each Connection_WebServer call. sRequestData then holds
        /// the escaped URL, and sResponseData holds the reply, or "" on failure.
        /// </summary>
        public string sRequestData = "";
        public string sResponseData = "";
        /// <summary>
        /// "OK" after a successful request, the WebExceptionStatus name after a listed failure, and
        /// "" otherwise.
        /// </summary>
        private string sWebException = "";

        public _WebClient()
        {
            sRequestData = "";
            sResponseData = "";
            sWebException = "";
            iPortNumber = 0;
        }

        public bool Connection_WebServer( string sQuery )
        {
            sRequestData = "";
            sResponseData = "";
            sRequestData = Uri.EscapeUriString(string.Format( "http://localhost:{0}{1}{2}" , iPortNumber.ToString() , sAbsolutePath , sQuery ));
            sWebException = "";

            try
            {
                WebRequest req = WebRequest.Create( sRequestData );
                // A longer wait ends in a WebException with status Timeout, which is stored as
                // "Timeout".
                req.Timeout = 500; //unit : ms
                req.Method = "POST";
                // The empty body still goes through the request stream, so ContentLength is 0.
                string postData = "";
                byte[] sentData = Encoding.UTF8.GetBytes( postData );
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = sentData.Length;
                // The request stream is written and closed before GetResponse is called.
                Stream sendStream = req.GetRequestStream();
                sendStream.Write( sentData , 0 , sentData.Length );
                sendStream.Close();
                WebResponse res = req.GetResponse();
                Stream ReceiveStream = res.GetResponseStream();
                StreamReader sr = new StreamReader( ReceiveStream );
                string result_Webclient = sr.ReadToEnd();
                sr.Close();
                ReceiveStream.Close();
                res.Close();
                // Entities such as &amp; are decoded before the reply is stored.
                sResponseData = WebUtility.HtmlDecode( result_Webclient );
                sWebException = "OK";
                result_Webclient = "";
            }
            catch ( WebException wex )
            {
                // Closing the error response, when there is one, frees its connection.
                wex.Response?.Close();
                // Statuses missing from this switch leave sWebException as "", which also returns
                // false. Exceptions other than WebException, such as a UriFormatException from
                // WebRequest.Create, are not caught here.
                switch ( wex.Status )
                {
                    case WebExceptionStatus.CacheEntryNotFound:
                        sWebException = "CacheEntryNotFound";
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        sWebException = "ConnectFailure";
                        break;
                    case WebExceptionStatus.ConnectionClosed:
                        sWebException = "ConnectionClosed";
                        break;
                    case WebExceptionStatus.KeepAliveFailure:
                        sWebException = "KeepAliveFailure";
                        break;
                    case WebExceptionStatus.MessageLengthLimitExceeded:
                        sWebException = "MessageLengthLimitExceeded";
                        break;
                    case WebExceptionStatus.NameResolutionFailure:
                        sWebException = "NameResolutionFailure";
                        break;
                    case WebExceptionStatus.Pending:
                        sWebException = "Pending";
                        break;
                    case WebExceptionStatus.PipelineFailure:
                        sWebException = "PipelineFailure";
                        break;
                    case WebExceptionStatus.ProtocolError:
                        sWebException = "ProtocolError";
                        break;
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        sWebException = "ProxyNameResolutionFailure";
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        sWebException = "ReceiveFailure";
                        break;
                    case WebExceptionStatus.RequestCanceled:
                        sWebException = "RequestCanceled";
                        break;
                    case WebExceptionStatus.RequestProhibitedByCachePolicy:
                        sWebException = "RequestProhibitedByCachePolicy";
                        break;
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        sWebException = "RequestProhibitedByProxy";
                        break;
                    case WebExceptionStatus.SecureChannelFailure:
                        sWebException = "SecureChannelFailure";
                        break;
                    case WebExceptionStatus.SendFailure:
                        sWebException = "SendFailure";
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        sWebException = "ServerProtocolViolation";
                        break;
                    case WebExceptionStatus.Success:
                        sWebException = "Success";
                        break;
                    case WebExceptionStatus.Timeout:
                        sWebException = "Timeout";
                        break;
                    case WebExceptionStatus.TrustFailure:
                        sWebException = "TrustFailure";
                        break;
                    case WebExceptionStatus.UnknownError:
                        sWebException = "UnknownError";
                        break;
                }
            }
            // True only when the try block ran to its end.
            return sWebException == "OK";
        }

        /// <summary>
        /// 抓回應資訊
        /// </summary>
        [DataContract]
        public class SomeDataClass
        {
            /// <summary>
            /// Serialized under the property names Success and LastAppDisplayed.
            /// </summary>
            [DataMember]
            public bool Success { get; set; }

            [DataMember]
            public string LastAppDisplayed { get; set; }
        }

        /// <summary>
        /// Serializes t into a memory stream and returns its bytes decoded as UTF-8 text.
        /// </summary>
        protected static string JsonSerializer<T>( T t )
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer( typeof( T ) );
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject( ms , t );
            string jsonString = Encoding.UTF8.GetString( ms.ToArray() );
            ms.Close();

            return jsonString;
        }

        public T JsonDeserialize<T>( string jsonString )
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer( typeof( T ) );

            MemoryStream stream = new MemoryStream( Encoding.UTF8.GetBytes( jsonString ) );

            // Throws a SerializationException when jsonString is not valid JSON for T; a null
            // jsonString fails earlier, in Encoding.GetBytes.
            T obj = (T) ser.ReadObject( stream );
            return obj;
        }

        protected static void LogWriter()
        {
        }

        /// <summary>
        /// Returns the title of the window in the foreground, or null when it has none.
        /// </summary>
        public string GetActiveWindowTitle()
        {
            const int nChars = 256;
            StringBuilder Buff = new StringBuilder(nChars);
            IntPtr handle = GetForegroundWindow();

            // GetWindowText returns the number of characters copied, at most 255 with this
            // 256-character buffer, so longer titles are cut. A result of 0 means no title or a
            // failure, and it is reported as null.
            if (GetWindowText(handle, Buff, nChars) > 0)
            {
                return Buff.ToString();
            }
            return null;
        }
    }
}
