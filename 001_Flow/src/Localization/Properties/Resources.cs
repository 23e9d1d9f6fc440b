using System.Globalization;
using System.Resources;

namespace SmartAudio.Localization.Properties
{
    /// <summary>
    /// The localized texts; SetLocalization swaps in the manager of the installed language DLL.
    /// </summary>
    public static class Resources
    {
        public static CultureInfo Culture { get; set; }

        public static ResourceManager ResourceManager { get; set; } =
            new ResourceManager("SmartAudio.Localization.Properties.Resources", typeof(Resources).Assembly);
    }
}
