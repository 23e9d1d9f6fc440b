/*
 * Enumerates audio endpoints through NAudio's Core Audio wrapper and picks out speaker and
 * headphone endpoints by their properties. GetSupportedEndpoints is the shared filter. Both ID
 * lookups call it for render endpoints, then scan each endpoint's property store and return the
 * first matching device ID, or String.Empty when nothing matches or an error occurs. Two static
 * helpers read integer status values from a LocalMachine registry key and treat only the value 1
 * as true.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using NAudio.CoreAudioApi;

namespace Flow.Core {
    /// <summary>
    /// Class designed to enumerate audio devices.
    /// Helps in fetching the list of active devices and ID of speaker & headphone
    /// </summary>
    public class AudioEndpointEnumeration {
        /// <summary>
        /// Values compared against the endpoint's form-factor property; GetHeadphoneId accepts
        /// either one.
        /// </summary>
        private const uint HeadphonesFormFactor = 3;
        private const uint HeadsetFormFactor = 5;

        public static bool AreHeadphoneNotificationsSet = false;

        /// <summary>
        /// Function to fetch the list of (active) endpoints from the device
        /// </summary>
        /// <param name="dataFlow">Selects for Input or Output</param>
        /// <param name="deviceState">Device state {Active, Unplugged etc.}</param>
        /// <param name="allowUnsupported">Flag to tell if an unsupported type is allowed to be included in the list</param>
        public static List<MMDevice> GetSupportedEndpoints(DataFlow dataFlow, DeviceState deviceState, bool allowUnsupported) {
            // An error while creating the enumerator or enumerating returns null instead of a
            // partial list. Both ID lookups iterate the result directly, so a null raises inside
            // their try blocks and they end with String.Empty.
            try {
                List<MMDevice> deviceList = new List<MMDevice>();
                using MMDeviceEnumerator enumerator = new MMDeviceEnumerator();

                foreach (MMDevice dev in enumerator.EnumerateAudioEndPoints(dataFlow, deviceState)) {
                    try {
                        // A return of -1 marks the endpoint as unsupported. The check runs even
                        // when allowUnsupported is true, so an exception thrown here drops that
                        // device in either mode.
                        int typeOfDevice = Utilities.SharedUtils.IsUnsupportedEndpoint(dataFlow == DataFlow.Render, dev);
                        if (allowUnsupported || (typeOfDevice != -1)) {
                            deviceList.Add(dev);
                        }
                    } catch (Exception ex) {
                        // A failure on one device is logged and the loop moves on, so the list
                        // holds only the devices that passed.
                        FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetSupportedEndpoints", Severity.FATALERROR, "Device loop", ex);
                    }
                }

                return deviceList;
            } catch (Exception ex) {
                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetSupportedEndpoints", Severity.FATALERROR, ex);
            }
            return null;
        }

        /// <summary>
        /// Function to fetch the id of 'speaker' from the device
        /// </summary>
        public string GetSpeakerId() {
            using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator()) {
                try {
                    foreach (MMDevice deviceItem in GetSupportedEndpoints(DataFlow.Render, DeviceState.Active, false)) {
                        // Walks the property store by index and compares only the propertyId part
                        // of each key, not its format id or value. The first active, supported
                        // render endpoint in enumeration order that has the property wins.
                        for (int devIndex = 0; devIndex < deviceItem.Properties.Count; devIndex++) {
                            try {
                                if (deviceItem.Properties.Get(devIndex).propertyId == PropertyKeys.PKEY_AudioEndpoint_PhysicalSpeakers.propertyId) {
                                    FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetSpeakerId", Severity.INFORMATION, "Endpoint type=SpeakerEndpoint name=" + deviceItem.FriendlyName);
                                    return deviceItem.ID;
                                }
                            } catch (Exception ex) {
                                // A property that cannot be read is logged and skipped, and the
                                // scan continues with the next index.
                                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetSpeakerId", Severity.FATALERROR, ex);
                            }
                        }
                    }
                } catch (Exception ex) {
                    FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetSpeakerId", Severity.FATALERROR, ex);
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Finds the headphone device ID, looks for both headphone and headset *devices*
        /// </summary>
        public string GetHeadphoneId(bool unplugged) {
            using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator()) {
                try {
                    // DeviceState is a flags enum, so with unplugged true, unplugged endpoints
                    // also qualify. With unplugged false, only active endpoints are returned.
                    DeviceState state = (unplugged ? (DeviceState.Active | DeviceState.Unplugged) : DeviceState.Active);
                    foreach (MMDevice deviceItem in GetSupportedEndpoints(DataFlow.Render, state, false)) {
                        for (int devIndex = 0; devIndex < deviceItem.Properties.Count; devIndex++) {
                            try {
                                if (deviceItem.Properties.Get(devIndex).propertyId == PropertyKeys.PKEY_AudioEndpoint_FormFactor.propertyId) {
                                    // The cast requires the value to be a boxed uint. Any other
                                    // type throws InvalidCastException, which is caught below, and
                                    // the scan moves to the next property. Headphones and headsets
                                    // both return their ID, so the first endpoint in order with
                                    // either form factor wins.
                                    if ((uint)deviceItem.Properties.GetValue(devIndex).Value == HeadphonesFormFactor) {
                                        FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetHeadphoneId", Severity.INFORMATION, "Endpoint type=HeadphoneEndpoint name=" + deviceItem.FriendlyName);
                                        return deviceItem.ID;
                                    } else if ((uint)deviceItem.Properties.GetValue(devIndex).Value == HeadsetFormFactor) {
                                        FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetHeadphoneId", Severity.INFORMATION, "Endpoint type=HeadsetEndpoint name=" + deviceItem.FriendlyName);
                                        return deviceItem.ID;
                                    }
                                }
                            } catch (Exception ex) {
                                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetHeadphoneId -> internal loop", Severity.FATALERROR, ex);
                            }
                        }
                    }
                } catch (Exception ex) {
                    FlowLog.Log("Flow.NAudio.NotificationClientImplementation.GetHeadphoneId", Severity.FATALERROR, ex);
                }
            }
            return String.Empty;
        }

        public static bool IsLineOut() {
            int status = 0;
            // status starts at 0, so the result is true only if ReadInt32 stores 1 into it. Any
            // other value counts as off.
            WinSDKHelpers.RegistryUtils.ReadInt32(Microsoft.Win32.RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "LineOutStatus", ref status);
            return status == 1;
        }

        public static bool IsPoweredSpeaker() {
            int status = 0;
            // Same check as IsLineOut, applied to a different registry value under the same key.
            WinSDKHelpers.RegistryUtils.ReadInt32(Microsoft.Win32.RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "PoweredSpeakerStatus", ref status);
            return status == 1;
        }
    }
}
