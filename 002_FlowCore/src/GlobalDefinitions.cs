using System;
using System.IO;

namespace Flow.Core
{
    /// <summary>
    /// Names that Flow and the audio driver share.
    /// </summary>
    public static class GlobalDefinitions
    {
        /// <summary>
        /// HKLM key through which Flow and the audio driver exchange settings.
        /// </summary>
        public const string AppSyncKey = "SOFTWARE\\Callario\\AppSync";

        /// <summary>
        /// Flow's data folder (log and database).
        /// </summary>
        public static readonly string FlowDirectory =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Flow");
    }
}
