/*
 * Tracks which processes have open audio render sessions on the system's playback endpoints and
 * switches an output mode to match them. Setup runs on a background thread: it enumerates active
 * and unplugged render endpoints, subscribes OnSessionCreated on each, and registers an
 * NAudioEventCallbacks for every existing Voice, VoIP or Video session, keyed
 * "processId-endpointId" in _audioNotifications. New sessions arrive through OnSessionCreated,
 * which is marshalled onto the main form's thread and registers entries the same way; each entry's
 * SessionEndedCallback points at AudioStopped, which drops entries and restores the mode of
 * another tracked process or a fallback. ResetMediaSessionMonitoring unregisters every entry and
 * reruns setup. The dictionary is shared across these threads under callbackLock, while busy keeps
 * AudioStopped passes from overlapping.
 */
using Flow.AdvController;
using Flow.Core;
using Flow.Core.Utilities;
using Flow.Shared.Utilities;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Flow.SessionManagement.AudioSessions
{
    /// <summary>
    /// Holds the per-process session registry and the mode-selection logic; the lock and the two
    /// events are static, so every instance of the class shares them.
    /// </summary>
    public class AudioSessionNotifications
    {
        //This controls the locking of limited resources
        public static object callbackLock = new object(); //lock for handler items (the Callback!)  
        /// <summary>
        /// Starts signaled so the first AudioStopped pass can enter; the MaxValue and -1 branches
        /// of AudioStopped wait on it and set it again before calling ChangeOutputModeCallback or
        /// leaving.
        /// </summary>
        public static AutoResetEvent busy = new AutoResetEvent(true);//busy signal for AudioStopped
        /// <summary>
        /// Manual reset: once set at the end of setup it stays signaled for every later waiter,
        /// since nothing in this class resets it.
        /// </summary>
        public static ManualResetEvent RenderNotificationsReady = new ManualResetEvent(false);//Set once SetupMediaSessionCallbacks has run DetectOpenSessionsAtStartup

        /// <summary>
        /// Each process gets a NAudioEventCallbacks, keyed by process id and endpoint id, also used as the COM object Callback interface. 
        /// </summary>
        public Dictionary<string, NAudioEventCallbacks> _audioNotifications = new Dictionary<string, NAudioEventCallbacks>();
        AppChecker appChecker = new AppChecker();

        /// <summary>
        /// Receives the mode to switch to; every call in this class passes false for startup, and
        /// -1 is passed when AudioStopped finds no mode to restore.
        /// </summary>
        public delegate void ChangeOutputModeDelegate(int mode, bool startup);
        /// <summary>
        /// Must be assigned before setup runs, because detection and AudioStopped invoke it without
        /// a null check.
        /// </summary>
        public ChangeOutputModeDelegate ChangeOutputModeCallback;

        int resetmonitoringInUse = 0;/// use as a atomic integer, 0 = not in use, 1 = in use.
        /// <summary>
        /// Called when non-media audio session resets (Recording sessions, games, etc).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void ResetMediaSessionMonitoring()
        {
            // The atomic compare-and-set keeps a second reset from starting while one is still
            // running. The counter goes back to 0 in the finally, after the rebuild is queued.
            if (Interlocked.CompareExchange(ref resetmonitoringInUse, 1, 0) == 0)//this code executes if resetmonitoringInUse = 0
            {
                // The log and the thread run only for the caller that won the compare-and-set; a
                // call made while a reset is running returns at once and does nothing.
                FlowLog.Log("Flow.AudioSessionNotifications.ResetMediaSessionMonitoring", Severity.Info, "Reset sessions initialized");
                // Teardown runs on its own thread, so the caller is not held up by COM
                // unregistration.
                var th = new Thread(() =>
                {

                try  // Dependent on the COM library .DLL - don't terminate when these throw
                {

                    // The lock covers only the teardown loop; walking indexes from the end down
                    // lets each Remove shrink the dictionary without moving an entry that is still
                    // to be visited.
                    lock (callbackLock)
                    for (int p = _audioNotifications.Count - 1; p >= 0; p--)
                    {
                    // Destroy COM objects when closing
                        int _audioNotificationsProcessId = _audioNotifications.ElementAt(p).Value.processId;
                    string _audioNotificationsProcessname = _audioNotifications.ElementAt(p).Value.processName;
                    // Unregistering before removal stops the COM session from delivering events to
                    // an object that is no longer in the dictionary.
                    _audioNotifications.ElementAt(p).Value.audioSession.UnRegisterEventClient(_audioNotifications.ElementAt(p).Value);
                    _audioNotifications.Remove(_audioNotifications.ElementAt(p).Value.key);
                    FlowLog.Log("Flow.AudioSessionNotifications.ResetMediaSessionMonitoring", Severity.Info, $"Closing Session: Process Id={_audioNotificationsProcessId} Process name={_audioNotificationsProcessname}");
                }
                    // This call only launches detection on another thread, so a new reset can be
                    // accepted while that detection is still running.
                    SetupMediaSessionCallbacks();
                }
                catch (Exception ex)
                {
                    FlowLog.Log("Flow.AudioSessionNotifications.ResetMediaSessionMonitoring", Severity.Error, ex);
                }
                finally
                {
                    // Brings the counter from 1 back to 0; only the thread started by the winning
                    // caller reaches here.
                    Interlocked.Decrement(ref resetmonitoringInUse);
                }
                });

                th.Start();
            }

        }
        /// <summary>
        /// Detect sessions (if any) open at startup
        /// </summary>
        ///         
        [HandleProcessCorruptedStateExceptions]
        void DetectOpenSessionsAtStartup()
        {
            // Registers callbacks for sessions that were already open before OnSessionCreated was
            // hooked, so they are tracked too. A failure on one endpoint or session is logged and
            // the scan moves on to the next.
            using (var enumerator = new MMDeviceEnumerator())
            {
                foreach (var device in enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active | DeviceState.Unplugged))
                {

                    // Endpoints flagged by IsUnsupportedEndpoint are never scanned.
                    if (SharedUtils.IsUnsupportedEndpoint(true, device.ID))
                        continue;

                    try
                    {
                        // If the refresh throws, only that endpoint is skipped and the remaining
                        // endpoints are still scanned.
                        device.AudioSessionManager.RefreshSessions();
                    }
                    catch (COMException ex)
                    {
                        FlowLog.Log("Flow.RecordSessionNotifications.DetectOpenSessionsAtStartup", Severity.Error, "COMException error", ex);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        FlowLog.Log("Flow.AudioSessionNotifications.DetectOpenSessionsAtStartup", Severity.Error, "RefreshSessions Exception error", ex);
                        continue;
                    }

                    for (int i = 0; i < device.AudioSessionManager.Sessions.Count; i++)
                    {
                        try
                        {
                            AudioSessionControl session = device.AudioSessionManager.Sessions[i];
                            // GetProcessById throws if the process has exited; the catch below
                            // logs that and only this session is skipped.
                            string process_name = Process.GetProcessById((int)session.GetProcessID).ProcessName;

                            // On Windows, process id 0 is named Idle, so sessions with no owning
                            // application are dropped here.
                            if (process_name == "Idle") continue;

                            // Example: process 4120 on an endpoint with ID E gives "4120-E", so
                            // one process playing on two endpoints gets two entries.
                            string key = session.GetProcessID.ToString() + "-" + device.ID;

                            bool tracked;
                            // The check and the later Add take the lock separately; if the key
                            // appears in between, Add throws ArgumentException, the catch logs it,
                            // and this session is skipped.
                            lock (callbackLock) tracked = _audioNotifications.ContainsKey(key);
                            if (!tracked)
                            {
                                var sessionEvents = new NAudioEventCallbacks();
                                sessionEvents.processId = (int)session.GetProcessID;
                                sessionEvents.key = key;
                                sessionEvents.processName = Process.GetProcessById(sessionEvents.processId).ProcessName.ToLower();
                                sessionEvents.webUrl = string.Empty;
                                sessionEvents.youtubeCategory = string.Empty;
                                sessionEvents.audioSession = session;
                                sessionEvents.SessionEndedCallback = AudioStopped;
                                sessionEvents.outputMode = sessionEvents.GetOutputMode();

                                // Only VoIP gets the 200 ms retry, and a VoIP session still at -1
                                // is not tracked; other types keep -1 and are still registered.
                                if (sessionEvents.outputMode == -1 && sessionEvents.programType == (int)ProcessTypes.Voip)
                                {
                                    Thread.Sleep(200);//wait for GetMode() callback
                                    sessionEvents.outputMode = sessionEvents.GetOutputMode();

                                    if (sessionEvents.outputMode == -1) continue;
                                }

                                // Only Voice, VoIP and Video types are tracked; any other type is
                                // logged and left unregistered, so a later scan treats it as new
                                // again.
                                if (sessionEvents.programType == (int)ProcessTypes.Voice || sessionEvents.programType == (int)ProcessTypes.Voip || sessionEvents.programType == (int)ProcessTypes.Video)
                                {
                                    lock (callbackLock) _audioNotifications.Add(sessionEvents.key, sessionEvents);
                                    sessionEvents.audioSession.RegisterEventClient(sessionEvents);
                                    // A session that is already active changes the mode at once
                                    // and is handed the active state by hand, because it became
                                    // active before its events were registered.
                                    if (session.State == AudioSessionState.AudioSessionStateActive)
                                    {
                                        ChangeOutputModeCallback(sessionEvents.outputMode, false);
                                    }
                                    else
                                        FlowLog.Log("Flow.AudioSessionNotifications.DetectOpenSessionsAtStartup", Severity.Info, "Session is inactive: " + process_name);

                                    if (session.State == AudioSessionState.AudioSessionStateActive)
                                        sessionEvents.OnStateChanged(AudioSessionState.AudioSessionStateActive);

                                    FlowLog.Log("Flow.AudioSessionNotifications.DetectOpenSessionsAtStartup", Severity.Info, $"Process Id={session.GetProcessID} Process added={process_name} Endpoint={device.FriendlyName}");
                                }
                                else // Not supported at the moment
                                {
                                    FlowLog.Log("Flow.AudioSessionNotifications.DetectOpenSessionsAtStartup", Severity.Info, $"Process Id={session.GetProcessID} Process skipped={process_name}");
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            FlowLog.Log("Flow.AudioSessionNotifications.DetectOpenSessionsAtStartup", Severity.Error, ex);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Executes when a new audio session has been created (i.e session is re-started)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newSession"></param>
        [HandleProcessCorruptedStateExceptions]
        void OnSessionCreated(object sender, IAudioSessionControl newSession)
        {
            // Put this on the UI thread - Any crashes originating in this event causes NAudio dependent .DLL to close and not rethrow/be caught (causing FLOW TO CLOSE)
            FormMain.Instance.Invoke((Action)delegate
            {
                // Invoke is synchronous, so the COM callback thread waits until this delegate
                // finishes. The key always uses the default multimedia render endpoint, whichever
                // endpoint raised the event.
                AudioSessionControl session = new AudioSessionControl(newSession);

                // Sessions with process id 0 have no owning application and are logged, then
                // ignored.
                if (session.GetProcessID == 0)
                {
                    FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Info, "Null process encountered");
                    return;
                }

                // The system sounds session is skipped without logging.
                if (session.IsSystemSoundsSession)
                    return;

                // Get the Device that belongs to the new session (the default multimedia render endpoint)
                using (var enumerator = new MMDeviceEnumerator())
                {
                    try
                    {
                        int _processId = (int)session.GetProcessID;
                        var _device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);

                        // If the default endpoint is unsupported, the new session is not tracked.
                        if (SharedUtils.IsUnsupportedEndpoint(true, _device.ID))
                            return;

                        string key = _processId.ToString() + "-" + _device.ID;

                        bool tracked;
                        lock (callbackLock) tracked = _audioNotifications.ContainsKey(key);
                        if (!tracked)
                        {
                            var notifications = new NAudioEventCallbacks();
                            notifications.processId = _processId;
                            notifications.key = key;
                            // If this throws, the outer catch logs it and the session is not
                            // tracked.
                            notifications.processName = Process.GetProcessById(_processId).ProcessName.ToLower();//This can throw InvalidOperation exception (not sure why)
                            notifications.webUrl = string.Empty;
                            notifications.youtubeCategory = string.Empty;
                            notifications.audioSession = session;
                            notifications.SessionEndedCallback = AudioStopped;
                            notifications.outputMode = notifications.GetOutputMode();

                            // This is the same single retry used at startup; failing it here
                            // returns from the whole delegate.
                            if (notifications.outputMode == -1 && notifications.programType == (int)ProcessTypes.Voip)
                            {
                                Thread.Sleep(200);//wait for GetMode() callback
                                notifications.outputMode = notifications.GetOutputMode();

                                // The VoIP session stays untracked until a later session event or
                                // scan picks it up.
                                if (notifications.outputMode == -1) return;
                            }

                            if (notifications.programType == (int)ProcessTypes.Voice || notifications.programType == (int)ProcessTypes.Voip || notifications.programType == (int)ProcessTypes.Video)
                            {
                                // activated method fired earlier before thread was initialized (so IAudioState was bypassed) this resolves the issue
                                if (notifications.programType == (int)ProcessTypes.Voip)
                                {
                                    // Only an inactive VoIP session takes the delayed path below;
                                    // an active one registers at once further down.
                                    AudioSessionState state = AudioSessionState.AudioSessionStateInactive;
                                    newSession.GetState(out state);

                                    if (state != AudioSessionState.AudioSessionStateActive)
                                    {
                                        // The thread waits 2000 ms away from the UI thread, then
                                        // invokes back onto the form's thread to register. This
                                        // keeps the dictionary update and the mode change on the
                                        // same thread as the immediate path.
                                        Thread t = new Thread(delegate ()
                                        {// This is left in a thread
                                            try
                                            {
                                                Thread.Sleep(2000);
                                                // use form main to invoke a action.
                                                FormMain.Instance.Invoke((Action)delegate

                                            {
                                                // The key is checked again because startup detection
                                                // or another session event may have added it during
                                                // the wait; the captured tracked variable is reused
                                                // for this.
                                                lock (callbackLock) tracked = _audioNotifications.ContainsKey(key);
                                                if (!tracked)
                                                    {
                                                        lock (callbackLock) _audioNotifications.Add(notifications.key, notifications);// This is the session change!!!
                                                        session.RegisterEventClient(notifications);

                                                        // The mode is requested again because the wait may
                                                        // have let GetOutputMode produce a result; if it is
                                                        // still -1, the session is tracked but the mode is
                                                        // left unchanged.
                                                        if (notifications.outputMode == -1)
                                                            notifications.outputMode = notifications.GetOutputMode();

                                                        if (notifications.outputMode != -1)
                                                        {
                                                        // Invoke FormMain and change Output Mode here.
                                                            ChangeOutputModeCallback(notifications.outputMode, false);
                                                            notifications.OnStateChanged(AudioSessionState.AudioSessionStateActive);
                                                        }

                                                        FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Info, $"Process Id={notifications.processId} Process added={notifications.processName} Endpoint={_device.FriendlyName}");
                                                    }
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                // Control.Invoke rethrows exceptions raised inside
                                                // the delegate, so failures from the registration
                                                // also end up logged here.
                                                FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Error, "Inner loop exception error", ex);
                                            }
                                        });
                                        t.Start();
                                        // Returning skips the immediate registration below; from
                                        // here on, the delayed thread handles this session.
                                        return;
                                    }
                                }

                                // Non-VoIP sessions, and VoIP sessions that are already active,
                                // register at once; a duplicate key makes Add throw, and the outer
                                // catch logs it.
                                lock (callbackLock) _audioNotifications.Add(notifications.key, notifications);
                                session.RegisterEventClient(notifications);
                                FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Info, $"Process Id={notifications.processId} Process added={notifications.processName}");

                                if (notifications.outputMode == -1)
                                    notifications.outputMode = notifications.GetOutputMode();

                                if (notifications.outputMode != -1)
                                {
                        // Invoke FormMain and change Output Mode here.
                                    ChangeOutputModeCallback(notifications.outputMode, false);
                                    notifications.OnStateChanged(AudioSessionState.AudioSessionStateActive);
                                }

                            }
                            else // Not supported at the moment
                            {
                                FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Info, $"Process Id={notifications.processId} Process skipped={notifications.processName}");
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        FlowLog.Log("Flow.AudioSessionNotifications.OnSessionCreated", Severity.Error, ex);
                    }
                }
            });
        }


        /// <summary>
        /// Chooses the mode to fall back to when a tracked session ends. int.MaxValue first drops
        /// every entry of the key's process, -1 restores the mode of another tracked process, and
        /// any other value is passed straight to ChangeOutputModeCallback.
        /// </summary>
        protected void AudioStopped(string key, int resetTrayIcon)
        {
            if (resetTrayIcon == int.MaxValue) // When this is called by the audio device too early (this removes the process id because the audio device has not released it yet) 
            {
                NAudioEventCallbacks voiceCall = null;
                busy.WaitOne();
                busy.Reset();
                try
                {
                    lock (callbackLock) _audioNotifications.TryGetValue(key, out voiceCall);
                    if (voiceCall != null && voiceCall.key == key)
                    {
                        // The process id is the text before the first '-', so "4120-E" gives 4120;
                        // a decimal id contains no dash, so dashes inside the device ID do not
                        // matter.
                        int procId = Convert.ToInt32(key.Substring(0, key.IndexOf('-')));

                        // ToList takes a snapshot, so entries can be removed while iterating;
                        // every endpoint entry of the process is unregistered, not only the one
                        // named by key.
                        lock (callbackLock)
                        foreach (KeyValuePair<string, NAudioEventCallbacks> item in FormMain.Instance.sessionMgr.audioSessions._audioNotifications.Where(kvp => kvp.Value.processId == procId).ToList())
                        {
                            item.Value.audioSession.UnRegisterEventClient(item.Value);
                            FormMain.Instance.sessionMgr.audioSessions._audioNotifications.Remove(item.Key);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FlowLog.Log("Flow.AudioSessionNotifications.AudioStopped -> Session closed by timer", Severity.Error, ex);
                }
                // busy must be released here, because the -1 branch below waits on it again and
                // would otherwise block until another pass set it.
                busy.Set();

                // Falling through to -1 makes the rest of the method pick a mode from the sessions
                // that remain.
                resetTrayIcon = -1;//First call gets butchered
            }

            if (resetTrayIcon == -1)//This is the default
            {
                busy.WaitOne();
                busy.Reset();
                try
                {



                    // Walks from the highest index down and stops at the first entry of another
                    // process whose mode is known. Example: for key "123-E" with entries for 123
                    // at mode 2 and 45 at mode 3, the loop skips 123's own entry and calls
                    // ChangeOutputModeCallback(3, false) when it reaches 45.
                    for (int i = _audioNotifications.Count - 1; i >= 0; i--)
                    {
                        try
                        {// Problem sessions may not be state false

                            KeyValuePair<string, NAudioEventCallbacks> elem;
                            lock (callbackLock) elem = _audioNotifications.ElementAt(i);
                            NAudioEventCallbacks callback = elem.Value;

                            // The process match is on the key's "processId-" part, so process 12 is
                            // not taken for 123. Sessions whose outputMode is still -1 are never used
                            // to restore a mode.
                            if (!key.StartsWith(callback.processId.ToString() + "-") && callback.outputMode != -1)
                            {

                                int mode = callback.outputMode;
                                // busy is set before the callback so the mode change runs without
                                // holding it; the return then skips the Set at the end.
                                busy.Set();
                                ChangeOutputModeCallback(mode, false);

                                FlowLog.Log("Flow.AudioSessionNotifications.AudioStopped", Severity.Info, "Reset to previous session mode -> " + mode);
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            FlowLog.Log("Flow.AudioSessionNotifications.AudioStopped -> inner loop", Severity.Error, ex);
                        }
                    }

                    // With no other process to restore from, a VoIP call reported by the form
                    // selects mode 2, which the log names as Voice.
                    if (FormMain.Instance.IsVoipCallInProgress)
                    {
                        busy.Set();
                        ChangeOutputModeCallback(2, false);
                        FlowLog.Log("Flow.AudioSessionNotifications.AudioStopped", Severity.Info, "Reset to Voice for VoIP");
                        return;
                    }


                }
                catch (Exception ex)
                {
                    FlowLog.Log("Flow.AudioSessionNotifications.AudioStopped -> outer loop", Severity.Error, ex);
                }

                // Reached when nothing matched or an exception was logged; -1 is then passed as
                // the mode.
                busy.Set();
                ChangeOutputModeCallback(-1, false);
            }
            else
                ChangeOutputModeCallback(resetTrayIcon, false);

        }



        /// <summary>
        /// Hooks session creation on the one endpoint whose ID equals deviceId, then rescans for
        /// sessions that are already open. Both steps run on a new thread, and the outer catch
        /// covers only creating and starting that thread.
        /// </summary>
        public void SetupCallbackForNewEndpoint(string deviceId)
        {
            try
            {
                var t = new Thread(() =>
                {
                    using (var enumerator = new MMDeviceEnumerator())
                    {
                        foreach (var device in enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active | DeviceState.Unplugged))
                        {
                            try
                            {
                                // The loop stops at the first matching ID; if none matches, no
                                // handler is added, but the rescan still runs.
                                if (device.ID == deviceId)
                                {
                                    device.AudioSessionManager.RefreshSessions();
                                    device.AudioSessionManager.OnSessionCreated += OnSessionCreated;
                                    FlowLog.Log("Flow.AudioSessionNotifications.SetupCallbackForNewEndpoint", Severity.Info, "Callbacks added for: " + device.FriendlyName);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                FlowLog.Log("Flow.AudioSessionNotifications.SetupCallbackForNewEndpoint", Severity.Error, ex);
                            }
                        }
                        // This rescans every supported endpoint, not only the new one; keys that
                        // are already tracked are skipped there.
                        DetectOpenSessionsAtStartup();
                    }
                });

                t.Start();
            }
            catch (Exception ex)
            {
                FlowLog.Log("Flow.AudioSessionNotifications.SetupCallbackForNewEndpoint", Severity.Error, ex);
            }
        }


        /// <summary>
        /// Detect media sessions and set up the required callbacks
        /// </summary>
        /// 
        [HandleProcessCorruptedStateExceptions]
        public void SetupMediaSessionCallbacks()
        {
            // Runs setup on a new thread and returns at once; completion is signaled through
            // RenderNotificationsReady. The catch here only sees failures to create or start the
            // thread.
            try
            {
                var t = new Thread(() =>
                {

                    using (var enumerator = new MMDeviceEnumerator())
                    {
                        foreach (var device in enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active | DeviceState.Unplugged))
                        {
                            try
                            {
                                if (SharedUtils.IsUnsupportedEndpoint(true, device.ID))
                                    continue;

                                // If the refresh throws, subscription is skipped for that endpoint
                                // and the loop moves on.
                                device.AudioSessionManager.RefreshSessions();
                                // The handler is removed first, so a repeated setup after a reset
                                // does not deliver OnSessionCreated more than once.
                                device.AudioSessionManager.OnSessionCreated -= OnSessionCreated;
                                device.AudioSessionManager.OnSessionCreated += OnSessionCreated;
                                FlowLog.Log("Flow.AudioSessionNotifications.SetupMediaSessionCallbacks", Severity.Info, "Callbacks added for: " + device.FriendlyName);
                            }
                            catch (Exception ex)
                            {
                                FlowLog.Log("Flow.AudioSessionNotifications.SetupMediaSessionCallbacks", Severity.Error, ex);
                            }
                        }
                        // Detection runs after the endpoints are hooked, so a session created
                        // during the scan may arrive through OnSessionCreated instead; both paths
                        // check the key before adding.
                        DetectOpenSessionsAtStartup();
                        // The event is set even when some endpoints failed, since those errors
                        // were logged and not rethrown.
                        RenderNotificationsReady.Set();
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                FlowLog.Log("Flow.AudioSessionNotifications.SetupMediaSessionCallbacks", Severity.Error, "Error encountered for GetSessionEnumerator", ex);
            }
        }
    }
}
