/*
 * Responds to Windows Core Audio endpoint notifications received through NAudio's
 * IMMNotificationClient. When the default communications capture device changes, recording session
 * monitoring is reset, but only while the shared enumerateState is exactly Active. When the
 * default multimedia render device changes, the new default is classified by its form factor. That
 * result goes to the enhancement client, or the tray icon is reset when the type is Unknown.
 * GetEndpointType also refreshes the static InternalSpeakerId as a side effect, and endpoints
 * turning Active get session callbacks on the render or capture side.
 */
using Flow.AudioEnhancements;
using Flow.Core;
using Flow.Core.Utilities;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using SmartAudio.Localization;
using System;
using System.Runtime.ExceptionServices;

namespace Flow.NAudio
{
    internal class NotificationClientImplementation : IMMNotificationClient
    {
        /// <summary>
        /// Shared across instances and written only by GetEndpointType; empty after a scan that
        /// found no active endpoint exposing the physical speakers property.
        /// </summary>
        private static string _internalSpeakerId = string.Empty;
        public static bool PlugEvent = false;

        public static string InternalSpeakerId
        {
            get
            {
                return _internalSpeakerId;
            }
            set
            {
                _internalSpeakerId = value;
            }
        }

        /// <summary>
        /// Lets corrupted-state exceptions raised inside the COM callback reach the catch blocks on
        /// .NET Framework instead of bypassing them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void OnDefaultDeviceChanged(DataFlow dataFlow, Role deviceRole, string defaultDeviceId)
        {
            // Only these two flow/role pairs are handled; every other default-device change is
            // ignored.
            if ((dataFlow == DataFlow.Capture) && (deviceRole == Role.Communications))
            {
                using (new MMDeviceEnumerator()) 
                {
                    try
                    {
                        // The reset fires only while the state is exactly Active; once widened to
                        // Active|Unplugged, later capture default changes do nothing until other
                        // code sets it back.
                        if (Flow.SessionManagement.RecordingSessions.RecordSessionNotifications.enumerateState == DeviceState.Active)
                        {
                            // Make recording sessions update their endpoints
                            Flow.SessionManagement.RecordingSessions.RecordSessionNotifications.enumerateState = DeviceState.Active | DeviceState.Unplugged;
                            FormMain.Instance.sessionMgr.recordSessions.ResetRecordingSessionMonitoring();
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and swallowed so the failure does not propagate
                        // out of the notification callback.
                        FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Error, ex);
                        return;
                    }
                }
            }
            else if ((dataFlow == DataFlow.Render) && (deviceRole == Role.Multimedia))
            {
                // Rescans every active render endpoint and overwrites InternalSpeakerId before the
                // type is known.
                RenderEndpointType renderEndpointType = GetEndpointType();
                if (renderEndpointType != RenderEndpointType.Unknown)
                {
                    // GetEndpointType never returns Usb, so among known types only Speaker yields
                    // false here.
                    bool changeTriggeredByFlow = renderEndpointType == RenderEndpointType.Headphone || renderEndpointType == RenderEndpointType.Headset;
                    FormMain.Instance._enhancementClient.ChangeCurrentEndpoint(changeTriggeredByFlow);
                }
                else
                    FormMain.Instance.GetIcon(FormMain.IconStates.Default);
            }
        }

        /// <summary>
        /// Unknown also stands for USB or Bluetooth defaults, for filtered plugins and for failed
        /// lookups.
        /// </summary>
        public enum RenderEndpointType
        {
            Unknown,
            Speaker,
            Headphone,
            Headset,
            Usb,
        };

        /// <summary>
        /// This method is used to determine whether the endpoint is Speaker, Headphone, Headset, or Usb.
        /// and sets InternalSpeakerId static variable if the selected endpoint is speaker.
        /// </summary>
        public static RenderEndpointType GetEndpointType()
        {
            // Cleared first so an id from an earlier scan cannot survive a scan that finds no
            // speakers endpoint.
            InternalSpeakerId = String.Empty;
            RenderEndpointType endpointType = RenderEndpointType.Unknown;

            using (MMDeviceEnumerator deviceEnumerator = new MMDeviceEnumerator())
            {
                try
                {
                    // If there is no default render device this throws; the outer catch logs it
                    // and Unknown is returned.
                    String endpointID = deviceEnumerator.GetDefaultAudioEndpoint(
                        DataFlow.Render, Role.Multimedia).ID;

                    // All active endpoints are scanned, not just the default, so a speakers id can
                    // be recorded even when the default is headphones.
                    foreach (MMDevice endpoint in deviceEnumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
                    {
                        //Dolby AATOO Endoint is not supported sp dont need to be inspected
                        //Conexant endpoint property different and not supported.
                        if (!SharedUtils.IsUnsupportedEndpoint(true, endpoint.ID) && 
                            EnhancementPlugin._enhancementType != EnhancementPlugin.EnhancementType.Conexant &&
                            EnhancementPlugin._enhancementType != EnhancementPlugin.EnhancementType.Dolby)
                        {
                            // Property loop per endpoint; it stops at the first headphone/headset
                            // form factor on the default or at the first speakers key.
                            for (int property = 0; property < endpoint.Properties.Count; property++)
                            {
                                try
                                {
                                    //no need to filter speakers if its already filtered
                                    if (endpoint.ID == endpointID)
                                    {
                                        // Form factor is read only for the default endpoint; other
                                        // endpoints are inspected only for the speakers key.
                                        if (endpoint.Properties.Get(property).Equals(PropertyKeys.PKEY_AudioEndpoint_FormFactor))
                                        {
                                            // The cast expects a boxed uint; if it fails, the
                                            // inner catch logs it and the loop moves to the next
                                            // property.
                                            uint val = (UInt32)endpoint.Properties.GetValue(property).Value;
                                            if (val == 3) //Headphones
                                            {
                                                endpointType = RenderEndpointType.Headphone;
                                                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Info, "Endpoint type=HeadphoneEndpoint name=" + endpoint.FriendlyName);
                                                // Leaving here means this endpoint's speakers key is
                                                // never reached, so a headphone default never sets
                                                // InternalSpeakerId itself.
                                                break;
                                            }
                                            else if (val == 5) //Headset
                                            {
                                                endpointType = RenderEndpointType.Headset;
                                                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Info, "Endpoint type=HeadsetEndpoint name=" + endpoint.FriendlyName);
                                                break;
                                            }
                                        }
                                    }
                                    
                                    //we still need to check SpeakerEndpoint to identify of its no filtered
                                    if (endpoint.Properties.Get(property).Equals(PropertyKeys.PKEY_AudioEndpoint_PhysicalSpeakers))
                                    {
                                        // Overwritten by each matching endpoint, so the last one
                                        // in enumeration order wins.
                                        InternalSpeakerId = endpoint.ID;
                                        if (endpoint.ID == endpointID)
                                        {
                                            endpointType = RenderEndpointType.Speaker;
                                            FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Info, "Endpoint type=SpeakerEndpoint name=" + endpoint.FriendlyName);
                                        }
                                        // Breaks whether or not this endpoint is the default,
                                        // ending its property scan at the speakers key.
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Error, ex);
                                }
                            }
                            // Runs for every supported endpoint while no type is set yet. With
                            // non-default A enumerated before a headphone default B, A is logged
                            // as USB/BT but nothing after B is.
                            if (endpointType == RenderEndpointType.Unknown)
                            {
                                FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Info, "Endpoint type=USB/BTEndpoint name=" + endpoint.FriendlyName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure partway through returns whatever type was set before the
                    // exception.
                    FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDefaultDeviceChanged", Severity.Error, ex);
                }
            }
            return endpointType;
        }

        public void OnDeviceAdded(string deviceId)
        {
            FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDeviceAdded", Severity.Info, "Device Added" + "\n Device Id --> " + deviceId);
        }

        public void OnDeviceRemoved(string deviceId)
        {
            FlowLog.Log("Flow.NAudio.NotificationClientImplementation.OnDeviceRemoved", Severity.Info, "Device Removed" + "\n Device Id --> " + deviceId);
        }

        [HandleProcessCorruptedStateExceptions]
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            // Only transitions to Active are handled; unplugged, disabled or not-present states
            // are ignored.
            if (newState == DeviceState.Active)
            {
                // The direction decides whether the render or the recording session manager
                // registers the callback, and also drives the unsupported-endpoint check.
                bool isRender = SharedUtils.IsRenderEndpoint(deviceId);
                if (!SharedUtils.IsUnsupportedEndpoint(isRender, deviceId))
                {
                    if (isRender)
                        FormMain.Instance.sessionMgr.audioSessions.SetupCallbackForNewEndpoint(deviceId);
                    else
                        FormMain.Instance.sessionMgr.recordSessions.SetupCallbackForNewEndpoint(deviceId);
                }
            }
        }

        public NotificationClientImplementation()
        {
            // Core Audio endpoint notifications require NT 6.0 (Vista) or later, so construction
            // fails on earlier systems before any registration can happen.
            if (Environment.OSVersion.Version.Major < 6)
            {
                throw new NotSupportedException("This functionality is only supported on Windows Vista or newer.");
            }
        }

        /// <summary>
        /// Property changes are ignored, so form-factor changes on an existing endpoint do not
        /// trigger reclassification.
        /// </summary>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
        }

    }
}
