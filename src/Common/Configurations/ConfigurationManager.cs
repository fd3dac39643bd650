/*
 * LOADS THE SETTINGS FROM THE JSON FILE ON THE FIRST REQUEST AND RETURNS THAT SAME OBJECT ON EVERY
 * LATER CALL, SO A CHANGE ONE CALLER MAKES TO IT IS SEEN BY ALL OTHERS IN THE PROCESS.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Common.Configurations
{
    public static class ConfigurationManager
    {
        #region Properties

        private static AS400ExporterSettings AS400Config;
        /// <summary>
        /// BASED ON THE PROGRAM'S OWN FOLDER, NOT THE WORKING DIRECTORY, SO THE COPY BESIDE THE
        /// PROGRAM IS READ WHEREVER IT IS STARTED.
        /// </summary>
        private static string SettingsPath { get { return Path.Combine(AppContext.BaseDirectory, "AS400ExporterSettings.json"); } }

        #endregion

        #region Public Functions

        public static AS400ExporterSettings GetAS400ExporterSettings()
        {
            //READ THE SETTINGS FILE THAT SHIPS BESIDE THE PROGRAM ONCE
            if (AS400Config == null)
            {
                AS400Config = JsonSerializer.Deserialize<AS400ExporterSettings>(File.ReadAllText(SettingsPath));
            }

            return AS400Config;
        }

        #endregion
    }
}
