/*
 * SETS UP AND READS THE REAL IMAP INBOX NAMED IN THE SETTINGS, SO THE TESTS NEED THAT ACCOUNT
 * REACHABLE AND WIPE ITS INBOX ON EACH FILL. EACH BUILT MESSAGE CARRIES ONE ATTACHMENT WHOSE TEXT
 * IS "EDI " PLUS ITS FILE NAME, WHICH THE TESTS READ BACK FROM THE SAVED FILE.
 */
using System.Text;
using Common.Configurations;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;

namespace AS400Exporter.Tests
{
    internal static class MailboxHelper
    {
        #region Properties

        /// <summary>
        /// READ ON EACH USE, SO IT SEES ANY CHANGE A TEST HAS MADE TO THE CACHED SETTINGS.
        /// </summary>
        private static AS400ExporterSettings AS400Config { get { return ConfigurationManager.GetAS400ExporterSettings(); } }

        #endregion

        #region Public Functions

        public static MimeMessage EdiMessage(string FileName)
        {
            //ONE E-MAIL WITH ONE ATTACHMENT THAT HOLDS ITS OWN NAME
            BodyBuilder Builder = new BodyBuilder();
            Builder.TextBody = FileName;
            Builder.Attachments.Add(FileName, Encoding.ASCII.GetBytes("EDI " + FileName));

            MimeMessage Message = new MimeMessage();
            Message.Subject = FileName;
            Message.Body = Builder.ToMessageBody();
            return Message;
        }

        public static void FillInbox(params MimeMessage[] Messages)
        {
            //EMPTY THE INBOX, THEN PUT THE TEST'S OWN MESSAGES IN IT
            using (ImapClient Client = OpenInbox())
            {
                // IMAP ONLY REMOVES FLAGGED MESSAGES ON EXPUNGE. WITHOUT IT THEY WOULD STILL COUNT
                // IN THE INBOX.
                Client.Inbox.AddFlags(UniqueIdRange.All, MessageFlags.Deleted, true);
                Client.Inbox.Expunge();
                foreach (MimeMessage Message in Messages)
                {
                    Client.Inbox.Append(Message);
                }
            }
        }

        public static int CountInbox()
        {
            using (ImapClient Client = OpenInbox())
            {
                return Client.Inbox.Count;
            }
        }

        #endregion

        #region Private Functions

        private static ImapClient OpenInbox()
        {
            ImapClient Client = new ImapClient();
            // THE THIRD ARGUMENT TURNS ON SSL FROM THE START OF THE CONNECTION.
            Client.Connect(AS400Config.GoogleImapAddress, AS400Config.GoogleImapPort, true);
            Client.Authenticate(AS400Config.EdiEmailAddress, AS400Config.EdiEmailPassword);
            Client.Inbox.Open(FolderAccess.ReadWrite);
            // THE CALLER OWNS THE OPEN CLIENT AND DISPOSES IT.
            return Client;
        }

        #endregion
    }
}
