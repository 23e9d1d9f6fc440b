/*
 * Hooks a NotificationClientImplementation into a Core Audio device enumerator at construction, so
 * device endpoint changes are reported to it. Other callers can add or remove their own clients
 * through the same enumerator. A failure during setup is logged, not thrown, so the object is
 * still created.
 */
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;
using System.Runtime.InteropServices;
using Flow.Core;

namespace Flow.NAudio
    {
    /// <summary>
    /// A class to capture changes in NAudio devices/events
    /// </summary>
    public class DeviceEventNotifications
        {
        NotificationClientImplementation notificationClient;
        IMMNotificationClient notifyClient;
        /// <summary>
        /// Created when the field is declared, before the constructor body runs, so both the
        /// constructor and the wrapper methods use this one enumerator.
        /// </summary>
        MMDeviceEnumerator deviceEnum = new MMDeviceEnumerator();

        public DeviceEventNotifications ()
            {
            try
                {
                notificationClient = new NotificationClientImplementation ();
                notifyClient = notificationClient;
                deviceEnum.RegisterEndpointNotificationCallback (notifyClient);
                // This static call runs only after the callback registration above succeeds.
                NotificationClientImplementation.GetEndpointType ();
                }
            catch (Exception ex)
                {
                FlowLog.Log ("Flow.NAudio.DeviceEventNotifications", Severity.ERROR, ex);
                }
            }

        /// <summary>
        /// Passes the enumerator's int status back unchanged and does not log failures.
        /// </summary>
        public int RegisterEndpointNotificationCallback ([In][MarshalAs (UnmanagedType.Interface)] IMMNotificationClient client)
            {
            return deviceEnum.RegisterEndpointNotificationCallback (client);
            }

        public int UnRegisterEndpointNotificationCallback ([In][MarshalAs (UnmanagedType.Interface)] IMMNotificationClient client)
            {
            return deviceEnum.UnregisterEndpointNotificationCallback (client);
            }
        }
    }
