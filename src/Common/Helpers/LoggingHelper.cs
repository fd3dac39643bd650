using System;

namespace Common.Helpers
{
    public static class LoggingHelper
    {
        #region Public Functions

        public static void LogMessage(string Format, params object[] Args)
        {
            //WRITE THE TIME-STAMPED MESSAGE TO THE CONSOLE
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, string.Format(Format, Args));
        }

        public static void LogError(string Format, params object[] Args)
        {
            //WRITE THE TIME-STAMPED ERROR TO THE CONSOLE
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} ERROR: {1}", DateTime.Now, string.Format(Format, Args));
        }

        #endregion
    }
}
