/*
 * Reads three on/off switches from AppSyncKey into a singleton; Instance stays null until
 * CreateConfiguration runs, and each later call replaces it with fresh reads.
 */
using Flow.Core.WinSDKHelpers;
using Microsoft.Win32;

namespace Flow.Core
{
    /// <summary>
    /// The branding switches that the driver's installer leaves under AppSyncKey.
    /// </summary>
    public class SmartAudioConfiguration
    {
        public static SmartAudioConfiguration Instance { get; private set; }

        public bool SliceGuiEnabled { get; private set; }
        public bool UseHPPremiumLogo { get; private set; }
        public bool UseHPPremiumGoldLogo { get; private set; }

        public static void CreateConfiguration()
        {
            Instance = new SmartAudioConfiguration
            {
                SliceGuiEnabled = ReadFlag("SliceGuiEnabled"),
                UseHPPremiumLogo = ReadFlag("UseHPPremiumLogo"),
                UseHPPremiumGoldLogo = ReadFlag("UseHPPremiumGoldLogo")
            };
        }

        static bool ReadFlag(string value)
        {
            // Starts at 0, so the flag is false unless the read stores a value; only exactly 1
            // gives true, and 2 gives false.
            int flag = 0;
            RegistryUtils.ReadInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, value, ref flag);
            return flag == 1;
        }
    }
}
