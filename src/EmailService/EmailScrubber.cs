/*
 * Saves text and release-data spreadsheet attachments from an IMAP inbox into local folders and
 * flags their messages for deletion. The constructor creates the IMAP client and the three target
 * directories. ScrubEmails connects and signs in with the configured mailbox account, then
 * CheckForNewEmails walks the inbox by index, writes qualifying attachments, expunges flagged
 * messages, logs the count and disconnects. The Client field is shared by these steps and is
 * disposed in Disconnect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Configurations;
using Common.Helpers;
using Common.Resources;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;

namespace AS400Exporter.EmailService
{
    public class EmailScrubber
    {
        #region Properties

        /// <summary>
        /// Created in the constructor, used for the whole scrub, then disconnected and disposed at
        /// its end.
        /// </summary>
        private ImapClient Client;
        private AS400ExporterSettings AS400Config { get { return ConfigurationManager.GetAS400ExporterSettings(); } }

        #endregion

        #region Constructors

        public EmailScrubber()
        {
            Client = new ImapClient();

            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(FileResource.EdiDirectory))
            {
                Directory.CreateDirectory(FileResource.EdiDirectory);
            }

            if (!Directory.Exists(FileResource.LornerenEdiDirectory))
            {
                Directory.CreateDirectory(FileResource.LornerenEdiDirectory);
            }

            if (!Directory.Exists(FileResource.PrivibexEdiDirectory))
            {
                Directory.CreateDirectory(FileResource.PrivibexEdiDirectory);
            }
        }

        #endregion

        #region Public Functions

        public void ScrubEmails()
        {
            // The else branch runs when IsConnected reads false after authentication.
            if (Connect())
            {
                LoggingHelper.LogMessage(LogResource.ConnectedToImapServer, AS400Config.GoogleImapAddress, AS400Config.GoogleImapPort);

                CheckForNewEmails();
            }
            else
            {
                LoggingHelper.LogMessage(LogResource.ImapServerConnectFailed, AS400Config.GoogleImapAddress, AS400Config.GoogleImapPort);
            }
        }

        #endregion

        #region Imap Client Functions

        private bool Connect()
        {
            if (Client == null)
            {
                Client = new ImapClient();
            }

            // Passing true selects SSL/TLS when the connection is opened.
            Client.Connect(AS400Config.GoogleImapAddress, AS400Config.GoogleImapPort, true);
            Client.Authenticate(AS400Config.EdiEmailAddress, AS400Config.EdiEmailPassword);

            return Client.IsConnected;
        }

        private void Disconnect()
        {
            if (Client != null)
            {
                Client.Disconnect(true);
                Client.Dispose();
                LoggingHelper.LogMessage(LogResource.DisconnectedFromImapServer, AS400Config.GoogleImapAddress, AS400Config.GoogleImapPort);
            }
        }

        private void CheckForNewEmails()
        {
            var inbox = Client.Inbox;
            // Read-write access is needed to set the Deleted flag and to expunge.
            inbox.Open(FolderAccess.ReadWrite);

            int TotalEdis = 0;

            // Indexes stay valid throughout the loop because flagged messages are only removed by
            // the expunge after it.
            for (int i = 0; i < inbox.Count; i++)
            {
                var message = inbox.GetMessage(i);

                IEnumerable<MimeEntity> attachments = message.Attachments;

                if (attachments.Count() > 0)
                {
                    foreach (MimeEntity attachment in attachments)
                    {
                        // Takes the Content-Type name, falling back to the Content-Disposition
                        // filename; GetFileName drops any directory part, so the file is written
                        // directly into the target folder.
                        string FileName = Path.GetFileName(attachment.ContentType.Name ?? attachment.ContentDisposition.FileName);
                        string FilePath = string.Empty;

                        // The check is case-insensitive and matches anywhere in the name. The
                        // "TESL" test below is case-sensitive and picks the folder.
                        if (FileName.ToUpper().Contains(".TXT"))
                        {
                            if (FileName.Contains("TESL"))
                            {
                                FilePath = Path.Combine(FileResource.PrivibexEdiDirectory, FileName);
                            }
                            else
                            {
                                FilePath = Path.Combine(FileResource.LornerenEdiDirectory, FileName);
                            }

                            // An existing file is never overwritten, but the message is flagged
                            // for deletion in both branches.
                            if (!File.Exists(FilePath))
                            {
                                using (var stream = File.Create(FilePath))
                                {
                                    // An attached whole message is written as MIME text; any other
                                    // part has its transfer encoding such as base64 decoded to raw
                                    // bytes.
                                    if (attachment is MessagePart)
                                    {
                                        var rfc822 = (MessagePart)attachment;

                                        rfc822.Message.WriteTo(stream);

                                        TotalEdis++;

                                        LoggingHelper.LogMessage(LogResource.DownloadedNewEdi, FilePath);
                                    }
                                    else
                                    {
                                        var part = (MimePart)attachment;

                                        part.Content.DecodeTo(stream);

                                        TotalEdis++;

                                        LoggingHelper.LogMessage(LogResource.DownloadedNewEdi, FilePath);
                                    }
                                }

                                // Flags the entire message, not just this attachment. Its other
                                // attachments are still processed in this pass because deletion
                                // waits for the expunge.
                                Client.Inbox.AddFlags(new int[] { i }, MessageFlags.Deleted, true);
                            }
                            else if (File.Exists(FilePath))
                            {
                                Client.Inbox.AddFlags(new int[] { i }, MessageFlags.Deleted, true);
                            }
                        }
                        else if (FileName.ToUpper().Contains(".XLSX") && FileName.ToUpper().Contains("RELEASEDATA"))
                        {
                            // Release-data spreadsheets, matched case-insensitively, always go to
                            // the same folder no matter what the rest of the name is.
                            FilePath = Path.Combine(FileResource.PrivibexEdiDirectory, FileName);

                            // On a name clash a number prefix is added: if "ReleaseData.xlsx"
                            // exists, "1_ReleaseData.xlsx" is tried, then "2_ReleaseData.xlsx",
                            // and so on.
                            int Num = 1;
                            while (File.Exists(FilePath))
                            {
                                FilePath = Path.Combine(FileResource.PrivibexEdiDirectory, (Num + "_" + FileName));
                                Num++;
                            }

                            using (var stream = File.Create(FilePath))
                            {
                                if (attachment is MessagePart)
                                {
                                    var rfc822 = (MessagePart)attachment;

                                    rfc822.Message.WriteTo(stream);

                                    TotalEdis++;

                                    LoggingHelper.LogMessage(LogResource.DownloadedNewEdi, FilePath);
                                }
                                else
                                {
                                    var part = (MimePart)attachment;

                                    part.Content.DecodeTo(stream);

                                    TotalEdis++;

                                    LoggingHelper.LogMessage(LogResource.DownloadedNewEdi, FilePath);
                                }
                            }

                            Client.Inbox.AddFlags(new int[] { i }, MessageFlags.Deleted, true);
                        }
                    }
                }
            }

            // Permanently removes every message flagged Deleted during the loop in one call.
            Client.Inbox.Expunge();

            LoggingHelper.LogMessage(LogResource.NewEdisDownloaded, TotalEdis);

            Disconnect();
        }

        #endregion

    }
}
