/*
 * RUNS THE BUILT PROGRAM AS ITS OWN PROCESS FROM A NEW COPY OF THE TEST OUTPUT FOLDER, WITH THE
 * SETTINGS FILE EDITED BY THE CALLER FIRST. IT RETURNS THE EXIT CODE, ALL PRINTED OUTPUT AND THE
 * FOLDER, SO TESTS CAN CHECK THE FILES LEFT THERE.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

namespace AS400Exporter.Tests
{
    internal static class ProgramRunner
    {
        #region Public Functions

        public static (int ExitCode, string Output, string Directory) Run(Action<JsonObject> EditSettings, params string[] Args)
        {
            //COPY THE PROGRAM INTO A FOLDER OF ITS OWN
            string ProgramDirectory = Directory.CreateTempSubdirectory("AS400Exporter").FullName;
            // GetFiles IS NOT RECURSIVE, SO ONLY THE TOP-LEVEL FILES ARE COPIED.
            foreach (string FilePath in Directory.GetFiles(AppContext.BaseDirectory))
            {
                File.Copy(FilePath, Path.Combine(ProgramDirectory, Path.GetFileName(FilePath)));
            }

            //EDIT THE SETTINGS THAT SHIP BESIDE IT
            string SettingsPath = Path.Combine(ProgramDirectory, "AS400ExporterSettings.json");
            JsonObject Settings = JsonNode.Parse(File.ReadAllText(SettingsPath)).AsObject();
            EditSettings(Settings);
            File.WriteAllText(SettingsPath, Settings.ToJsonString());

            //RUN IT THERE AS A USER DOES
            ProcessStartInfo StartInfo = new ProcessStartInfo(Path.Combine(ProgramDirectory, "AS400Exporter"), Args);
            // THE RELATIVE EDI FOLDERS ARE CREATED UNDER THIS WORKING DIRECTORY.
            StartInfo.WorkingDirectory = ProgramDirectory;
            StartInfo.RedirectStandardOutput = true;
            using (Process ProgramProcess = Process.Start(StartInfo))
            {
                // READING ALL THE OUTPUT BEFORE WaitForExit KEEPS A FULL PIPE FROM STALLING THE
                // CHILD PROCESS.
                string Output = ProgramProcess.StandardOutput.ReadToEnd();
                ProgramProcess.WaitForExit();
                return (ProgramProcess.ExitCode, Output, ProgramDirectory);
            }
        }

        #endregion
    }
}
