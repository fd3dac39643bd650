/*
 * RELATIVE FOLDER PATHS, SO THE EDI FOLDERS LAND UNDER WHATEVER THE CURRENT WORKING DIRECTORY IS,
 * WITH EACH PARTNER FOLDER INSIDE EDI.
 */
using System.IO;

namespace Common.Resources
{
    public static class FileResource
    {
        #region Properties

        public static string EdiDirectory { get { return "EDI"; } }
        public static string LornerenEdiDirectory { get { return Path.Combine(EdiDirectory, "Lorneren"); } }
        public static string PrivibexEdiDirectory { get { return Path.Combine(EdiDirectory, "Privibex"); } }

        #endregion
    }
}
