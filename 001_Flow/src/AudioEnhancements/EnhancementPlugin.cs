/*
 * Passes Flow's state to the audio driver by writing values under AppSyncKey in HKLM. The
 * constructor reads which enhancement is installed into a static field, ChangeCurrentEndpoint
 * records the default multimedia render endpoint with a headphone flag, and SetOutputMode records
 * the mode code; each write is also logged.
 */
using System;
using Flow.Core;
using Flow.Core.WinSDKHelpers;
using Microsoft.Win32;
using NAudio.CoreAudioApi;

namespace Flow.AudioEnhancements
{
    /// <summary>
    /// Hands Flow's choices to the audio enhancement through the values under AppSyncKey that the
    /// driver reads.
    /// </summary>
    public class EnhancementPlugin
    {
        public enum EnhancementType
        {
            None,
            Conexant,
            Dolby
        }

        /// <summary>
        /// Static, so every instance shares it and the last one constructed sets it for all.
        /// </summary>
        public static EnhancementType _enhancementType = EnhancementType.None;

        public EnhancementPlugin()
        {
            string type = EnhancementType.None.ToString();
            RegistryUtils.ReadString(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "EnhancementType", ref type);
            // Case-insensitive, so "dolby" gives Dolby; a numeric string such as "2" also parses,
            // and an unparsable value leaves None, the enum's zero value.
            Enum.TryParse(type, true, out _enhancementType);
        }

        /// <summary>
        /// Tells the driver the default multimedia render endpoint, and whether to use its
        /// headphone profile.
        /// </summary>
        public void ChangeCurrentEndpoint(bool changeTriggeredByFlow)
        {
            try
            {
                using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
                {
                    string endpointId = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).ID;
                    RegistryUtils.WriteString(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "CurrentEndpoint", endpointId);
                    // 1 only when Flow itself caused the endpoint change, else 0.
                    RegistryUtils.WriteInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "HeadphoneProfile", changeTriggeredByFlow ? 1 : 0);
                    FlowLog.Log("Flow.AudioEnhancements.EnhancementPlugin.ChangeCurrentEndpoint", Severity.Info, "CurrentEndpoint=" + endpointId + " HeadphoneProfile=" + (changeTriggeredByFlow ? 1 : 0));
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as there being no default render endpoint, is logged and not
                // rethrown; values written before it stay written.
                FlowLog.Log("Flow.AudioEnhancements.EnhancementPlugin.ChangeCurrentEndpoint", Severity.Error, ex);
            }
        }

        public void SetOutputMode(int mode)
        {
            // Registry errors here reach the caller, and the mode is written as given, -1
            // included.
            RegistryUtils.WriteInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "OutputMode", mode);
            FlowLog.Log("Flow.AudioEnhancements.EnhancementPlugin.SetOutputMode", Severity.Info, "OutputMode=" + mode);
        }
    }
}
