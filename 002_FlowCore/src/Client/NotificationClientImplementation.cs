/*
 * Receives Windows Core Audio endpoint notifications through NAudio's IMMNotificationClient and
 * turns them into log entries and AudioMediator messages. OnDefaultDeviceChanged picks its branch
 * from AudioEndpointRepository.Instance.IsEndpointGui, the data flow and the role. The GUI branch
 * invokes DefaultEndpointChangedCallback; the other two send DefaultRenderDeviceChanged, or
 * DefaultCaptureDeviceChanged for an unsupported capture device. Each branch sets a busy flag that
 * a short-lived thread clears seconds later, so repeats arriving in between are dropped.
 * OnDeviceStateChanged reports devices turning active or going away and marks PlugEvent or
 * UnplugEvent, which a similar delayed thread resets.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Flow.Core.Mediator;
using Flow.Core.Utilities;
using NAudio.CoreAudioApi.Interfaces;
using NAudio.CoreAudioApi;
using System.Linq;

namespace Flow.Core.Client
{
    /// <summary>
    ///     Implements <see cref="IMMNotificationClient"/>
    /// </summary>
    public class NotificationClientImplementation : IMMNotificationClient
    {
        #region Delegates

        /// <summary>
        ///     Defines the <see cref="NotificationClientImplementation.DefaultEndpointChangedDelegate" />
        /// </summary>
        public delegate void DefaultEndpointChangedDelegate(); // when the default device is changed

        /// <summary>
        ///     Defines the DefaultEndpointChangedCallback
        /// </summary>
        public DefaultEndpointChangedDelegate DefaultEndpointChangedCallback;

        #endregion

        #region Fields

        /// <summary>
        ///     Defines the inProcess
        /// </summary>
        static bool inProcess;

        /// <summary>
        ///     Defines the inProcessPly
        /// </summary>
        static bool inProcessPly;

        /// <summary>
        ///     Defines the inProcessCap
        /// </summary>
        bool inProcessCap;

        /// <summary>
        ///     Defines the PlugEvent
        /// </summary>
        public static bool PlugEvent = false;

        /// <summary>
        ///     Defines the UnplugEvent
        /// </summary>
        public static bool UnplugEvent = false;

        #endregion

        #region Methods

        /// <summary>
        ///     The OnDefaultDeviceChanged
        /// </summary>
        /// <param name="dataFlow">The dataFlow<see cref="NAudio.CoreAudioApi.DataFlow" /></param>
        /// <param name="deviceRole">The deviceRole<see cref="NAudio.CoreAudioApi.Role" /></param>
        /// <param name="defaultDeviceId">The defaultDeviceId<see cref="string" /></param>
        [HandleProcessCorruptedStateExceptions]
        public void OnDefaultDeviceChanged(NAudio.CoreAudioApi.DataFlow dataFlow, Role deviceRole, string defaultDeviceId)
        {
            // refresh endpoint list
            if ((AudioEndpointRepository.Instance.IsEndpointGui) && (!inProcess))
            {
                // The flag is set before the wait, so notifications during the sleep, the callback
                // and the two seconds after it skip this branch. The flag is static and shared by
                // every instance.
                inProcess = true;
                // This blocks the notifying thread for one second before the callback runs. The
                // callback takes no arguments, so it receives neither the device id nor the flow.
                Thread.Sleep(1000);
                try
                {
                    // With no subscriber nothing is invoked, but the flag is still held for the
                    // full guard period.
                    DefaultEndpointChangedCallback?.Invoke();
                }
                catch (Exception ex)
                {
                    // Callback exceptions are logged at information level and not rethrown, so the
                    // guard in finally still starts.
                    FlowLog.Log(
                        "Flow.Core.Client.NotificationClientImplementation.OnDefaultDeviceChanged",
                        Severity.INFORMATION,
                        "Refresh ep exception error",
                        ex);
                }
                finally
                {
                    // The flag is released from a separate thread after two seconds, so this
                    // method returns without waiting out the guard period.
                    var guard = new Thread(() =>
                    {
                        Thread.Sleep(2000);
                        inProcess = false;
                    });

                    guard.Start();
                }
            }

            // update enhancement settings
            if ((!AudioEndpointRepository.Instance.IsEndpointGui) &&
                (dataFlow == DataFlow.Render) &&
                (deviceRole == Role.Multimedia) &&
                (!inProcessPly) && (defaultDeviceId != null))
            {
                // This flag is static, so any render multimedia change arriving within the 200 ms
                // wait plus four seconds is ignored, even one naming a different device.
                inProcessPly = true;
                try
                {
                    // The flag is already set, so events arriving during this wait are dropped.
                    Thread.Sleep(200);
                    // The new default render device id is the message payload.
                    AudioMediator.Instance.NotifyColleagues(Messages.DefaultRenderDeviceChanged, defaultDeviceId);
                }
                catch (Exception ex)
                {
                    FlowLog.Log(
                        "Flow.Core.Client.NotificationClientImplementation.OnDefaultDeviceChanged",
                        Severity.INFORMATION,
                        "Update enhancement ep exception error",
                        ex);
                }
                finally
                {
                    var guard = new Thread(() =>
                    {
                        Thread.Sleep(4000);  // time between follower syncs
                        inProcessPly = false;
                    });

                    guard.Start();
                }
            }

            // disable follower behavior
            if ((!AudioEndpointRepository.Instance.IsEndpointGui) &&
                (dataFlow == DataFlow.Capture) &&
                (deviceRole == Role.Communications) &&
                (!inProcessCap) && (defaultDeviceId != null))
            {
                // Unlike the other two flags, this one is per instance, so separate instances
                // throttle capture changes independently.
                inProcessCap = true; // prevent spam on mouseup null value
                try
                {
                    // The using block disposes the enumerator whether the lookup succeeds or
                    // throws.
                    using (var deviceEnumerator = new MMDeviceEnumerator())
                    {
                        var defaultCaptureDevice = deviceEnumerator.GetDevice(defaultDeviceId);

                        // Only a result of -1 sends the message. Any other value sends nothing,
                        // yet the three-second guard still applies.
                        if (SharedUtils.IsUnsupportedEndpoint(false, defaultCaptureDevice) == -1)
                        {
                            // This message carries no payload; the device id is not passed on.
                            AudioMediator.Instance.NotifyColleagues(Messages.DefaultCaptureDeviceChanged, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FlowLog.Log(
                        "Flow.Core.Client.NotificationClientImplementation.OnDefaultDeviceChanged",
                        Severity.INFORMATION,
                        "Disable follower exception error",
                        ex);
                }
                finally
                {
                    // The capture flag is released after three seconds whether the lookup
                    // succeeded, sent nothing or threw.
                    var guard = new Thread(() =>
                    {
                        Thread.Sleep(3000);  // time between follower messages
                        inProcessCap = false;
                    });

                    guard.Start();
                }
            }
        }

        /// <summary>
        ///     The OnDeviceAdded
        /// </summary>
        /// <param name="deviceId">The deviceId<see cref="string" /></param>
        public void OnDeviceAdded(string deviceId)
        {
            // Added devices are only logged here. Messages for new devices come from
            // OnDeviceStateChanged when a device turns active.
            FlowLog.Log(
                "Flow.Core.Client.NotificationClientImplementation.OnDeviceAdded",
                Severity.INFORMATION,
                "Device Added\n Device Id=" + deviceId);
        }

        /// <summary>
        ///     The OnDeviceRemoved
        /// </summary>
        /// <param name="deviceId">The deviceId<see cref="string" /></param>
        public void OnDeviceRemoved(string deviceId)
        {
            // Removal is only logged here. Unplug messages come from OnDeviceStateChanged.
            FlowLog.Log(
                "Flow.Core.Client.NotificationClientImplementation.OnDeviceRemoved",
                Severity.INFORMATION,
                "Device Removed\n Device Id=" + deviceId);
        }

        /// <summary>
        ///     The OnDeviceStateChanged
        /// </summary>
        /// <param name="deviceId">The deviceId<see cref="string" /></param>
        /// <param name="newState">The newState<see cref="DeviceState" /></param>
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            // Active reports the device as added. NotPresent, Unplugged and Disabled report it as
            // unplugged. Any other state sends no message but still reaches the guard thread and
            // the log below.
            if (newState == DeviceState.Active)
            {
                try
                {
                    // Whichever of PlugEvent and UnplugEvent is set first blocks the other until a
                    // guard thread clears both.
                    if (!UnplugEvent)
                    {
                        PlugEvent = true;
                    }

                    // FirstOrDefault gives null when no active device has this id any more; no
                    // added message is sent for it then.
                    using var enumerator = new MMDeviceEnumerator();
                    var device = enumerator.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active).Where((x) => x.ID == deviceId).FirstOrDefault();

                    // Every other device that was found is reported as a capture device.
                    if (device?.DataFlow == DataFlow.Render)
                    {
                        AudioMediator.Instance.NotifyColleagues(Messages.RenderDeviceAdded, device);

                    }
                    else if (device != null)
                    {
                        AudioMediator.Instance.NotifyColleagues(Messages.CaptureDeviceAdded, device);
                    }
                }
                catch (Exception ex)
                {
                    FlowLog.Log(
                        "Flow.NAudio.NotificationClientImplementation.OnDeviceStateChanged",
                        Severity.FATALERROR,
                        ex);
                }
            }
            else if (newState == DeviceState.NotPresent || newState == DeviceState.Unplugged || newState == DeviceState.Disabled)
            {
                try
                {
                    if (!PlugEvent)
                    {
                        UnplugEvent = true;
                    }
                    // Both unplug messages go out for every such device, because its data flow is
                    // not looked up. Each carries only the id.
                    AudioMediator.Instance.NotifyColleagues(
                            Messages.RenderDeviceUnplugged,
                            deviceId);
                    AudioMediator.Instance.NotifyColleagues(
                            Messages.CaptureDeviceUnplugged,
                            deviceId);
                }
                catch (Exception ex)
                {
                    FlowLog.Log(
                        "Flow.NAudio.NotificationClientImplementation.OnDeviceStateChanged",
                        Severity.FATALERROR,
                        ex);
                }
            }

            // This thread starts on every call, whatever the state, so several can be pending at
            // once. Each clears both flags four seconds after its own call.
            var guard = new Thread(() =>
            {
                Thread.Sleep(4000); // Yet another.. The fix for mysterious plug/unplug events.
                PlugEvent = false;
                UnplugEvent = false;
            });

            guard.Start();


            // This is logged last, after any messages and the guard start, and also for states
            // that sent nothing.
            FlowLog.Log(
                "Flow.Core.Client.NotificationClientImplementation.OnDeviceStateChanged",
                Severity.INFORMATION,
                "Device Id=" + deviceId + " New state=" + newState);
        }

        /// <summary>
        ///     Defines the <see cref="NotificationClientImplementation" />
        /// </summary>
        public NotificationClientImplementation()
        {
            // Environment.OSVersion reports major version 6 for Vista, so construction fails early
            // with NotSupportedException on older systems.
            if (Environment.OSVersion.Version.Major < 6)
            {
                throw new NotSupportedException("This functionality is only supported on Windows Vista or newer.");
            }
        }

        /// <summary>
        ///     The OnPropertyValueChanged
        /// </summary>
        /// <param name="deviceId">The deviceId<see cref="string" /></param>
        /// <param name="propertyKey">The propertyKey<see cref="PropertyKey" /></param>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
        }

        #endregion
    }
}
