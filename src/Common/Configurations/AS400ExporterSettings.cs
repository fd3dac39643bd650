/*
 * SETTINGS READ FROM AS400ExporterSettings.json: THE AS400 SIGN-ON, THE PO WINDOW AND TIME LIMIT
 * OF THE EXPORT, AND THE IMAP MAILBOX THAT HOLDS THE EDI MAIL.
 */
namespace Common.Configurations
{
    public class AS400ExporterSettings
    {
        #region Properties

        /// <summary>
        /// THE JSON READER MATCHES EACH NAME TO A KEY OF THE FILE, CASE INCLUDED, SO A RENAME MUST
        /// BE MADE IN BOTH PLACES.
        /// </summary>
        public string AS400IpAddress { get; set; }
        public int AS400Port { get; set; }
        public string AS400UserName { get; set; }
        public string AS400Password { get; set; }
        public int AS400ExportStart { get; set; }
        public int AS400ExportRange { get; set; }
        public int AS400ExportTimeLimit { get; set; }
        public string EdiEmailAddress { get; set; }
        public string EdiEmailPassword { get; set; }
        public string GoogleImapAddress { get; set; }
        public int GoogleImapPort { get; set; }
        public int EmailSleepInterval { get; set; }
        public bool HideConsole { get; set; }

        #endregion
    }
}
