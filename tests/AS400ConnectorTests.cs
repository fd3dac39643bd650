/*
 * RUNS THE REAL AS400Connector AGAINST AN AS400Stub HOST AND CHECKS BOTH SIDES: THE SCREENS AND
 * LOG LINES ON THE CONSOLE, AND THE EXPORTED WINDOW IN THE HOST'S LOG. THE TESTS EDIT THE ONE
 * CACHED SETTINGS OBJECT, SO VALUES SET HERE STAY FOR LATER TESTS UNLESS THEY ARE PUT BACK.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AS400Exporter.Connector;
using Common.Configurations;
using Common.Resources;
using Xunit;

namespace AS400Exporter.Tests
{
    public class AS400ConnectorTests
    {
        #region Tests

        [Fact]
        public void ExportMovesToTheNewestPoWindow()
        {
            // THE WINDOW 100-110 IS EXPECTED TO BE SELECTED, A LATER WINDOW TO BE REFUSED, AND THE
            // EXPORT TO END ON 109-119.
            string Output = Export(100, 10);

            Assert.Contains("PO WINDOW 100-110 SELECTED", Output);
            Assert.Contains("TO-NO NOT FOUND", Output);
            Assert.Contains(string.Format(LogResource.AS400EDIExport, 10), Output);
            Assert.Equal("EXPORTED 109-119", ExportedWindow());
        }

        [Fact]
        public void ExportStepsBackFromAnUnknownPo()
        {
            // 121 IS ABOVE THE HOST'S HIGHEST PO. SINCE 119 IS STILL EXPORTED, THAT HIGHEST PO
            // MUST BE 119 OR 120.
            string Output = Export(121, 1);

            Assert.Contains("FROM-NO NOT FOUND", Output);
            Assert.Contains(string.Format(LogResource.AS400EDIExport, 1), Output);
            Assert.Equal("EXPORTED 118-119", ExportedWindow());
        }

        [Fact]
        public void SignOnGoesOnWhenTheHostSendsNothing()
        {
            //A HOST THAT TAKES THE CONNECTION AND NEVER ANSWERS
            TcpListener SilentHost = new TcpListener(IPAddress.Loopback, 0);
            SilentHost.Start();
            AS400ExporterSettings AS400Config = ConfigurationManager.GetAS400ExporterSettings();
            int AS400Port = AS400Config.AS400Port;
            // PORT 0 LETS THE SYSTEM PICK A FREE PORT. THE CACHED SETTINGS ARE POINTED AT IT, AND
            // THE FINALLY BLOCK PUTS THE OLD PORT BACK.
            AS400Config.AS400Port = ((IPEndPoint)SilentHost.LocalEndpoint).Port;

            try
            {
                Task<bool> SignOn = Task.Run(() => new AS400Connector().Connect());
                // Wait RETURNS FALSE AFTER 30 SECONDS WITH NO ANSWER, AND && THEN SKIPS Result,
                // WHICH WOULD OTHERWISE BLOCK UNTIL Connect ENDS.
                Assert.True(SignOn.Wait(TimeSpan.FromSeconds(30)) && SignOn.Result);
            }
            finally
            {
                AS400Config.AS400Port = AS400Port;
                SilentHost.Stop();
            }
        }

        #endregion

        #region Private Functions

        private static string Export(int Start, int Range)
        {
            //SIGN ON AND EXPORT AS THE PROGRAM DOES, FROM THE GIVEN PO WINDOW
            AS400ExporterSettings AS400Config = ConfigurationManager.GetAS400ExporterSettings();
            AS400Config.AS400ExportStart = Start;
            AS400Config.AS400ExportRange = Range;

            StringWriter Output = new StringWriter();
            Console.SetOut(Output);
            AS400Connector AS400Connection = new AS400Connector();
            Assert.True(AS400Connection.Connect());
            AS400Connection.ExportEdis();
            return Output.ToString();
        }

        private static string ExportedWindow()
        {
            //THE STAND-IN SAYS ON ITS OWN OUTPUT WHICH WINDOW IT EXPORTED
            return File.ReadAllLines(Path.Combine(Path.GetTempPath(), "AS400Stub.log")).Last();
        }

        #endregion
    }
}
