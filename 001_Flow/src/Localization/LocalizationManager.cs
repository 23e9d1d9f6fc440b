using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SmartAudio.Localization
{
    /// <summary>
    /// Names of the locales whose resource DLL is installed.
    /// </summary>
    public class LocalizationTable : List<string>
    {
    }

    public static class LocalizationManager
    {
        public const string LocaleDLLName = "SmartAudio.resources.dll";

        /// <summary>
        /// The folders under Languages beside the assembly that hold LocaleDLLName.
        /// </summary>
        public static LocalizationTable LocalizationTable
        {
            get
            {
                LocalizationTable table = new LocalizationTable();
                string languages = Path.Combine(Path.GetDirectoryName(typeof(LocalizationManager).Assembly.Location), "Languages");
                if (Directory.Exists(languages))
                {
                    table.AddRange(Directory.GetDirectories(languages)
                        .Where(folder => File.Exists(Path.Combine(folder, LocaleDLLName)))
                        .Select(Path.GetFileName));
                }
                return table;
            }
        }

        /// <summary>
        /// The language itself when installed, else an installed locale of the same language
        /// (fr-CA to fr-FR), else en-US.
        /// </summary>
        public static string GetMappedName(string language)
        {
            LocalizationTable table = LocalizationTable;
            if (table.Contains(language))
            {
                return language;
            }
            string neutral = language.Split('-')[0];
            return table.FirstOrDefault(name => string.Equals(name.Split('-')[0], neutral, System.StringComparison.OrdinalIgnoreCase)) ?? "en-US";
        }
    }
}
