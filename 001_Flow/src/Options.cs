using System;
using System.IO;
using Flow.Core;

namespace Flow
{
    public static class Options
    {
        /// <summary>
        /// Folder of Flow's database; |DataDirectory| in the connection string points here.
        /// </summary>
        public static string flowDirectory = GlobalDefinitions.FlowDirectory;

        /// <summary>
        /// Points the database at flowDirectory and creates it on first run.
        /// </summary>
        public static void SetUpForOutputProcessing()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", flowDirectory);
            if (!File.Exists(Path.Combine(flowDirectory, "Flow.db")))
            {
                new MyDbContext().Initialize();
            }
        }
    }
}
