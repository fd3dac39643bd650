/*
 * RUNS THE REAL EmailScrubber AGAINST THE MAILBOX IN THE SETTINGS. EACH TEST CHECKS WHERE EACH
 * ATTACHMENT IS SAVED, WHAT COUNT IS LOGGED AND WHAT STAYS IN THE INBOX. MailboxHelper SETS THE
 * INBOX UP BEFORE EACH RUN, AND THE CONSTRUCTOR GIVES EACH TEST A NEW WORKING FOLDER FOR THE
 * RELATIVE EDI PATHS.
 */
using System;
using System.IO;
using System.Linq;
using AS400Exporter.EmailService;
using Common.Resources;
using Xunit;

namespace AS400Exporter.Tests
{
    public class EmailScrubberTests
    {
        #region Constructors

        /// <summary>
        /// XUNIT MAKES A NEW INSTANCE FOR EACH TEST. THE WORKING DIRECTORY IS PROCESS-WIDE, SO
        /// THESE TESTS MUST NOT RUN SIDE BY SIDE.
        /// </summary>
        public EmailScrubberTests()
        {
            //EACH TEST SAVES INTO EDI FOLDERS OF ITS OWN
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("EDI").FullName);
        }

        #endregion

        #region Tests

        [Fact]
        public void ScrubSavesEachAttachmentInItsPartnersFolder()
        {
            //THIS ATTACHMENT HAS ITS NAME ONLY IN THE CONTENT DISPOSITION
            MimeKit.MimeMessage NameInDispositionOnly = MailboxHelper.EdiMessage("PO0003.txt");
            // WITH THE CONTENT TYPE NAME CLEARED, THE FILE CAN ONLY BE NAMED FROM THE CONTENT
            // DISPOSITION.
            NameInDispositionOnly.Attachments.First().ContentType.Name = null;
            MailboxHelper.FillInbox(MailboxHelper.EdiMessage("TESL0003.txt"), NameInDispositionOnly, MailboxHelper.EdiMessage("ReleaseData.xlsx"));

            // TESL0003 AND RELEASEDATA ARE EXPECTED IN Privibex AND PO0003 IN Lorneren. EACH FILE
            // MUST HOLD "EDI " PLUS ITS NAME, ALL THREE ARE COUNTED, AND THE INBOX IS LEFT EMPTY.
            string Output = Scrub();

            Assert.Equal("EDI TESL0003.txt", File.ReadAllText(Path.Combine(FileResource.PrivibexEdiDirectory, "TESL0003.txt")));
            Assert.Equal("EDI PO0003.txt", File.ReadAllText(Path.Combine(FileResource.LornerenEdiDirectory, "PO0003.txt")));
            Assert.True(File.Exists(Path.Combine(FileResource.PrivibexEdiDirectory, "ReleaseData.xlsx")));
            Assert.Contains(string.Format(LogResource.NewEdisDownloaded, 3), Output);
            Assert.Equal(0, MailboxHelper.CountInbox());
        }

        [Fact]
        public void ScrubKeepsSavedEdisNumbersReleaseDataAndLeavesOtherKinds()
        {
            Directory.CreateDirectory(FileResource.LornerenEdiDirectory);
            File.WriteAllText(Path.Combine(FileResource.LornerenEdiDirectory, "PO0004.txt"), "SAVED");
            MailboxHelper.FillInbox(MailboxHelper.EdiMessage("PO0004.txt"), MailboxHelper.EdiMessage("ReleaseData.xlsx"), MailboxHelper.EdiMessage("ReleaseData.xlsx"), MailboxHelper.EdiMessage("Notes.pdf"));

            string Output = Scrub();

            //A SAVED EDI IS NOT WRITTEN AGAIN, A SECOND RELEASE DATA IS NUMBERED, ONLY THE OTHER KIND STAYS IN THE INBOX
            Assert.Equal("SAVED", File.ReadAllText(Path.Combine(FileResource.LornerenEdiDirectory, "PO0004.txt")));
            Assert.True(File.Exists(Path.Combine(FileResource.PrivibexEdiDirectory, "1_ReleaseData.xlsx")));
            // FOUR MESSAGES GO IN, 2 ARE COUNTED AND 1 STAYS. THAT MEANS PO0004 IS STILL TAKEN OUT
            // OF THE INBOX EVEN THOUGH ITS FILE IS NOT WRITTEN AGAIN.
            Assert.Contains(string.Format(LogResource.NewEdisDownloaded, 2), Output);
            Assert.Equal(1, MailboxHelper.CountInbox());
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// CATCHES THE CONSOLE SO THE TEST CAN LOOK FOR THE LOGGED COUNT.
        /// </summary>
        private static string Scrub()
        {
            StringWriter Output = new StringWriter();
            Console.SetOut(Output);
            new EmailScrubber().ScrubEmails();
            return Output.ToString();
        }

        #endregion
    }
}
