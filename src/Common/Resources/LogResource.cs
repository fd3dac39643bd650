/*
 * MESSAGE TEMPLATES FOR THE CONSOLE LOG, FILLED IN BY string.Format. THE TESTS BUILD THEIR
 * EXPECTED LINES FROM THESE SAME TEMPLATES, SO A CHANGE OF WORDING KEEPS THEM MATCHING.
 */
namespace Common.Resources
{
    public static class LogResource
    {
        #region Properties

        public static string SystemStarted { get { return "AS400 Exporter started."; } }
        public static string SystemStopped { get { return "AS400 Exporter stopped."; } }
        /// <summary>
        /// {0} IS FILLED WITH THE HOST ADDRESS AND {1} WITH ITS PORT. string.Format THROWS IF IT
        /// GETS FEWER ARGUMENTS THAN THE PLACEHOLDERS NEED.
        /// </summary>
        public static string AS400LoginSuccess { get { return "Signed on to the AS400 at {0}:{1}."; } }
        public static string AS400LoginFailed { get { return "Could not sign on to the AS400 at {0}:{1}."; } }
        public static string AS400Disconnect { get { return "Disconnected from the AS400 at {0}:{1}."; } }
        public static string AS400EDIExport { get { return "Exported {0} EDIs from the AS400."; } }
        /// <summary>
        /// {0} IS IN SECONDS: THE TESTS EXPECT A LIMIT OF 2000 IN THE SETTINGS TO SHOW HERE AS 2.
        /// </summary>
        public static string AS400TimeExpired { get { return "The AS400 export did not finish within {0} seconds."; } }
        public static string ConnectedToImapServer { get { return "Connected to the IMAP server at {0}:{1}."; } }
        public static string ImapServerConnectFailed { get { return "Could not connect to the IMAP server at {0}:{1}."; } }
        public static string DisconnectedFromImapServer { get { return "Disconnected from the IMAP server at {0}:{1}."; } }
        public static string DownloadedNewEdi { get { return "Downloaded new EDI {0}."; } }
        public static string NewEdisDownloaded { get { return "Downloaded {0} new EDIs."; } }

        #endregion
    }
}
