/*
 * RUNS THE WHOLE PROGRAM THROUGH ProgramRunner AGAINST THE SHARED MAILBOX. THE ASSEMBLY ATTRIBUTE
 * TURNS OFF PARALLEL RUNS FOR EVERY TEST CLASS IN THIS ASSEMBLY, AS THEY SHARE THAT INBOX, THE
 * CACHED SETTINGS, THE CONSOLE AND THE WORKING DIRECTORY.
 */
using System.IO;
using Common.Resources;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AS400Exporter.Tests
{
    public class ProgramTests
    {
        #region Tests

        [Fact]
        public void OnlyStartAS400ExporterIsAccepted()
        {
            //NO ARGUMENT AND AN UNKNOWN ARGUMENT EXIT QUIETLY
            foreach (string[] Args in new string[][] { new string[0], new string[] { "EXPORT-EDIS" } })
            {
                // AN EMPTY EDIT WRITES THE SHIPPED SETTINGS BACK UNCHANGED.
                var Result = ProgramRunner.Run(Settings => { }, Args);
                Assert.Equal(0, Result.ExitCode);
                Assert.Equal(string.Empty, Result.Output);
            }
        }

        [Fact]
        public void StartExportsThenSavesTheEdiAttachments()
        {
            MailboxHelper.FillInbox(MailboxHelper.EdiMessage("TESL0002.txt"), MailboxHelper.EdiMessage("PO0002.txt"));

            // THE FILES ARE LOOKED FOR UNDER THE RUN'S OWN FOLDER, WHICH WAS ITS WORKING
            // DIRECTORY.
            var Result = ProgramRunner.Run(Settings => { }, "START-AS400EXPORTER");

            Assert.Equal(0, Result.ExitCode);
            Assert.Contains(string.Format(LogResource.AS400EDIExport, 10), Result.Output);
            Assert.True(File.Exists(Path.Combine(Result.Directory, FileResource.PrivibexEdiDirectory, "TESL0002.txt")));
            Assert.True(File.Exists(Path.Combine(Result.Directory, FileResource.LornerenEdiDirectory, "PO0002.txt")));
            Assert.Contains(string.Format(LogResource.NewEdisDownloaded, 2), Result.Output);
            Assert.Contains(LogResource.SystemStopped, Result.Output);
        }

        [Fact]
        public void ExportPastTheTimeLimitStopsBeforeTheMail()
        {
            MailboxHelper.FillInbox(MailboxHelper.EdiMessage("TESL0009.txt"));

            // 2000 IS EXPECTED TO SHOW AS 2 SECONDS IN THE LOG. WHEN THE LIMIT RUNS OUT, NO EDI
            // FOLDER IS MADE AND THE MESSAGE STAYS IN THE INBOX.
            var Result = ProgramRunner.Run(Settings => Settings["AS400ExportTimeLimit"] = 2000, "START-AS400EXPORTER");

            Assert.Contains(string.Format(LogResource.AS400TimeExpired, 2), Result.Output);
            Assert.Contains(LogResource.SystemStopped, Result.Output);
            Assert.False(Directory.Exists(Path.Combine(Result.Directory, FileResource.EdiDirectory)));
            Assert.Equal(1, MailboxHelper.CountInbox());
        }

        #endregion
    }
}
