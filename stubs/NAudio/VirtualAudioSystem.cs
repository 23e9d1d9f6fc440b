// Stand-in for the Windows audio devices: a virtual audio system read from the text file named by
// the environment variable FLOW_AUDIO_DEVICES (unset or missing file: no devices). Lines, # for comments:
//   render|capture ID STATE FORMFACTOR SPEAKERS DEFAULTS NAME...
//     STATE active|disabled|notpresent|unplugged; FORMFACTOR a number or -; SPEAKERS yes or -;
//     DEFAULTS a comma list of console, multimedia, communications, or -
//   session ENDPOINT-ID PROCESS-ID STATE [system]      STATE active|inactive|expired
// While a notification client or a session handler is registered, the file is read again about
// twice a second (and on MMDeviceEnumerator.Refresh()) and what changed is raised.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NAudio.CoreAudioApi.Interfaces;

namespace NAudio.CoreAudioApi
{
    internal sealed class VirtualAudioSystem
    {
        internal sealed class DeviceLine
        {
            public DataFlow Flow;
            public string Id;
            public DeviceState State;
            public uint? FormFactor;
            public bool PhysicalSpeakers;
            public Role[] Defaults;
            public string Name;
        }

        internal sealed class SessionLine
        {
            public string EndpointId;
            public int ProcessId;
            public AudioSessionState State;
            public bool IsSystem;
            public string Key => EndpointId + "|" + ProcessId;
        }

        internal sealed class Snapshot
        {
            public List<DeviceLine> Devices = new List<DeviceLine>();
            public List<SessionLine> Sessions = new List<SessionLine>();

            public DeviceLine DefaultDevice(DataFlow flow, Role role) =>
                Devices.FirstOrDefault(d => d.Flow == flow && d.State == DeviceState.Active && d.Defaults.Contains(role));
        }

        /// <summary>A session of the file; its state is read from the file each time it is asked.</summary>
        internal sealed class Session : IAudioSessionControl
        {
            public readonly VirtualAudioSystem System;
            public readonly SessionLine Line;

            public Session(VirtualAudioSystem system, SessionLine line)
            {
                System = system;
                Line = line;
            }

            public int GetState(out AudioSessionState state)
            {
                var now = System.Read().Sessions.FirstOrDefault(s => s.Key == Line.Key);
                state = now == null ? AudioSessionState.AudioSessionStateExpired : now.State;
                return 0;
            }
        }

        static readonly object currentLock = new object();
        static VirtualAudioSystem current;

        readonly object sync = new object();
        readonly string path;
        readonly List<IMMNotificationClient> clients = new List<IMMNotificationClient>();
        readonly Dictionary<string, SessionCreatedDelegate> sessionCreated = new Dictionary<string, SessionCreatedDelegate>();
        readonly Dictionary<string, List<IAudioSessionEventsHandler>> sessionHandlers = new Dictionary<string, List<IAudioSessionEventsHandler>>();
        Snapshot last;
        Timer timer;
        int polling;

        VirtualAudioSystem(string path)
        {
            this.path = path;
        }

        /// <summary>The system of the file FLOW_AUDIO_DEVICES names now; another file is another system.</summary>
        public static VirtualAudioSystem Current
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("FLOW_AUDIO_DEVICES") ?? string.Empty;
                lock (currentLock)
                {
                    if (current == null || current.path != path)
                    {
                        // Clients and handlers registered on the old system hear nothing more once
                        // the variable names another file, and the new system starts with none,
                        // whereas Windows keeps a registration until it is undone.
                        current?.timer?.Dispose();
                        current = new VirtualAudioSystem(path);
                    }
                    return current;
                }
            }
        }

        public Snapshot Read()
        {
            var snapshot = new Snapshot();
            if (path.Length == 0 || !File.Exists(path))
                return snapshot;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f[0] == "session" && f.Length >= 4)
                {
                    snapshot.Sessions.Add(new SessionLine
                    {
                        EndpointId = f[1],
                        ProcessId = int.Parse(f[2]),
                        State = (AudioSessionState)Enum.Parse(typeof(AudioSessionState), "AudioSessionState" + f[3], true),
                        IsSystem = f.Length > 4 && f[4] == "system"
                    });
                }
                else if ((f[0] == "render" || f[0] == "capture") && f.Length >= 6)
                {
                    snapshot.Devices.Add(new DeviceLine
                    {
                        Flow = f[0] == "render" ? DataFlow.Render : DataFlow.Capture,
                        Id = f[1],
                        State = (DeviceState)Enum.Parse(typeof(DeviceState), f[2], true),
                        FormFactor = f[3] == "-" ? (uint?)null : uint.Parse(f[3]),
                        PhysicalSpeakers = f[4] == "yes",
                        Defaults = f[5] == "-" ? new Role[0] : f[5].Split(',').Select(r => (Role)Enum.Parse(typeof(Role), r, true)).ToArray(),
                        Name = f.Length > 6 ? string.Join(" ", f.Skip(6)) : f[1]
                    });
                }
            }
            return snapshot;
        }

        public void Register(IMMNotificationClient client)
        {
            lock (sync)
                clients.Add(client);
            StartPolling();
        }

        public void Unregister(IMMNotificationClient client)
        {
            lock (sync)
                clients.Remove(client);
        }

        public void AddSessionCreated(string endpointId, SessionCreatedDelegate handler)
        {
            lock (sync)
            {
                sessionCreated.TryGetValue(endpointId, out SessionCreatedDelegate handlers);
                sessionCreated[endpointId] = handlers + handler;
            }
            StartPolling();
        }

        public void RemoveSessionCreated(string endpointId, SessionCreatedDelegate handler)
        {
            lock (sync)
            {
                if (sessionCreated.TryGetValue(endpointId, out SessionCreatedDelegate handlers))
                    sessionCreated[endpointId] = handlers - handler;
            }
        }

        public void AddSessionHandler(string sessionKey, IAudioSessionEventsHandler handler)
        {
            lock (sync)
            {
                if (!sessionHandlers.TryGetValue(sessionKey, out List<IAudioSessionEventsHandler> handlers))
                    sessionHandlers[sessionKey] = handlers = new List<IAudioSessionEventsHandler>();
                handlers.Add(handler);
            }
            StartPolling();
        }

        public void RemoveSessionHandler(string sessionKey, IAudioSessionEventsHandler handler)
        {
            lock (sync)
            {
                if (sessionHandlers.TryGetValue(sessionKey, out List<IAudioSessionEventsHandler> handlers))
                    handlers.Remove(handler);
            }
        }

        void StartPolling()
        {
            lock (sync)
            {
                if (last == null)
                    last = Read();
                if (timer == null)
                    timer = new Timer(_ => Poll(), null, 500, 500);
            }
        }

        void Poll()
        {
            // A slow receiver must not pile up readings behind it.
            if (Interlocked.Exchange(ref polling, 1) == 1)
                return;
            try
            {
                Refresh();
            }
            finally
            {
                polling = 0;
            }
        }

        /// <summary>Reads the file and raises, outside the lock, what changed since the last reading.</summary>
        public void Refresh()
        {
            var events = new List<Action>();
            lock (sync)
            {
                Snapshot now;
                try
                {
                    now = Read();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Audio device file not read: " + ex.Message);
                    return;
                }
                if (last == null)
                {
                    last = now;
                    return;
                }
                var listeners = clients.ToList();
                foreach (var device in now.Devices)
                {
                    var before = last.Devices.FirstOrDefault(d => d.Id == device.Id);
                    if (before == null)
                        events.AddRange(listeners.Select(c => (Action)(() => c.OnDeviceAdded(device.Id))));
                    if (before != null && before.State != device.State)
                        events.AddRange(listeners.Select(c => (Action)(() => c.OnDeviceStateChanged(device.Id, device.State))));
                }
                foreach (var gone in last.Devices.Where(d => !now.Devices.Any(n => n.Id == d.Id)))
                    events.AddRange(listeners.Select(c => (Action)(() => c.OnDeviceRemoved(gone.Id))));
                foreach (DataFlow flow in new[] { DataFlow.Render, DataFlow.Capture })
                {
                    foreach (Role role in new[] { Role.Console, Role.Multimedia, Role.Communications })
                    {
                        string before = last.DefaultDevice(flow, role)?.Id, after = now.DefaultDevice(flow, role)?.Id;
                        if (before != after)
                            events.AddRange(listeners.Select(c => (Action)(() => c.OnDefaultDeviceChanged(flow, role, after))));
                    }
                }
                foreach (var session in now.Sessions)
                {
                    var before = last.Sessions.FirstOrDefault(s => s.Key == session.Key);
                    if (before == null && sessionCreated.TryGetValue(session.EndpointId, out SessionCreatedDelegate created) && created != null)
                    {
                        // The sender is a new AudioSessionManager for the endpoint, not the one
                        // whose OnSessionCreated was subscribed, whereas NAudio passes the
                        // subscribing manager itself.
                        var manager = new AudioSessionManager(session.EndpointId);
                        var control = new Session(this, session);
                        events.Add(() => created(manager, control));
                    }
                    if (before != null && before.State != session.State)
                        events.AddRange(HandlersOf(session.Key).Select(h => (Action)(() => h.OnStateChanged(session.State))));
                }
                foreach (var gone in last.Sessions.Where(s => !now.Sessions.Any(n => n.Key == s.Key)))
                {
                    var reason = now.Devices.Any(d => d.Id == gone.EndpointId)
                        ? AudioSessionDisconnectReason.DisconnectReasonSessionDisconnected
                        : AudioSessionDisconnectReason.DisconnectReasonDeviceRemoval;
                    events.AddRange(HandlersOf(gone.Key).Select(h => (Action)(() => h.OnSessionDisconnected(reason))));
                }
                last = now;
            }
            foreach (var raise in events)
            {
                try
                {
                    raise();
                }
                catch (Exception ex)
                {
                    // COM drops what a callback throws; so does the stand-in.
                    Trace.WriteLine("Audio notification receiver failed: " + ex);
                }
            }
        }

        List<IAudioSessionEventsHandler> HandlersOf(string sessionKey) =>
            sessionHandlers.TryGetValue(sessionKey, out List<IAudioSessionEventsHandler> handlers) ? handlers.ToList() : new List<IAudioSessionEventsHandler>();
    }
}
