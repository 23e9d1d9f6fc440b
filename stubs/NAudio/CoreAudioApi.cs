// Stand-in for the Windows audio devices: the members of NAudio's CoreAudioApi that the project
// calls, answered from the device file named by FLOW_AUDIO_DEVICES (see VirtualAudioSystem).
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi.Interfaces;

namespace NAudio.CoreAudioApi
{
    public enum DataFlow { Render, Capture, All }

    public enum Role { Console, Multimedia, Communications }

    [Flags]
    public enum DeviceState { Active = 1, Disabled = 2, NotPresent = 4, Unplugged = 8, All = 15 }

    public enum AudioSessionState { AudioSessionStateInactive, AudioSessionStateActive, AudioSessionStateExpired }

    public struct PropertyKey
    {
        public Guid formatId;
        public int propertyId;

        public PropertyKey(Guid formatId, int propertyId)
        {
            this.formatId = formatId;
            this.propertyId = propertyId;
        }
    }

    public static class PropertyKeys
    {
        static readonly Guid AudioEndpointProperties = new Guid("1da5d803-d492-4edd-8c23-e0c0ffee7f0e");
        public static readonly PropertyKey PKEY_AudioEndpoint_FormFactor = new PropertyKey(AudioEndpointProperties, 0);
        public static readonly PropertyKey PKEY_AudioEndpoint_PhysicalSpeakers = new PropertyKey(AudioEndpointProperties, 3);
    }

    public class PropVariant
    {
        public object Value { get; internal set; }
    }

    /// <summary>The properties of one endpoint, in the order the device file gives them.</summary>
    public class PropertyStore
    {
        readonly List<KeyValuePair<PropertyKey, object>> properties;

        internal PropertyStore(List<KeyValuePair<PropertyKey, object>> properties)
        {
            this.properties = properties;
        }

        public int Count => properties.Count;

        public PropertyKey Get(int index) => properties[index].Key;

        public PropVariant GetValue(int index) => new PropVariant { Value = properties[index].Value };
    }

    public class MMDevice
    {
        internal readonly VirtualAudioSystem.DeviceLine line;
        AudioSessionManager audioSessionManager;

        internal MMDevice(VirtualAudioSystem.DeviceLine line)
        {
            this.line = line;
            var properties = new List<KeyValuePair<PropertyKey, object>>();
            if (line.FormFactor.HasValue)
                properties.Add(new KeyValuePair<PropertyKey, object>(PropertyKeys.PKEY_AudioEndpoint_FormFactor, line.FormFactor.Value));
            // Whenever the device line says yes, this stub stores the fixed value 3, whereas
            // Windows reports the speaker configuration set for that endpoint.
            if (line.PhysicalSpeakers)
                properties.Add(new KeyValuePair<PropertyKey, object>(PropertyKeys.PKEY_AudioEndpoint_PhysicalSpeakers, 3u));
            Properties = new PropertyStore(properties);
        }

        public string ID => line.Id;
        public string FriendlyName => line.Name;
        public DataFlow DataFlow => line.Flow;
        public PropertyStore Properties { get; }
        public AudioSessionManager AudioSessionManager => audioSessionManager ?? (audioSessionManager = new AudioSessionManager(line.Id));
    }

    public class MMDeviceEnumerator : IDisposable
    {
        /// <summary>Reads the device file now and raises what changed since the last reading.</summary>
        public static void Refresh() => VirtualAudioSystem.Current.Refresh();

        public IEnumerable<MMDevice> EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState dwStateMask)
        {
            return VirtualAudioSystem.Current.Read().Devices
                .Where(d => (dataFlow == DataFlow.All || d.Flow == dataFlow) && (d.State & dwStateMask) != 0)
                .Select(d => new MMDevice(d)).ToList();
        }

        public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            var line = VirtualAudioSystem.Current.Read().DefaultDevice(dataFlow, role);
            if (line == null)
                throw new System.Runtime.InteropServices.COMException("No default audio endpoint", unchecked((int)0x80070490));
            return new MMDevice(line);
        }

        public MMDevice GetDevice(string id)
        {
            var line = VirtualAudioSystem.Current.Read().Devices.FirstOrDefault(d => d.Id == id);
            if (line == null)
                throw new System.Runtime.InteropServices.COMException("Audio endpoint not found: " + id, unchecked((int)0x80070490));
            return new MMDevice(line);
        }

        /// <summary>
        /// Always returns 0 in this stub, whereas NAudio returns the HRESULT of the COM
        /// registration.
        /// </summary>
        public int RegisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            VirtualAudioSystem.Current.Register(client);
            return 0;
        }

        public int UnregisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            VirtualAudioSystem.Current.Unregister(client);
            return 0;
        }

        /// <summary>
        /// Releases nothing in this stub, whereas NAudio's enumerator releases its COM object here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public delegate void SessionCreatedDelegate(object sender, IAudioSessionControl newSession);

    public class AudioSessionManager
    {
        readonly string endpointId;
        SessionCollection sessions;

        internal AudioSessionManager(string endpointId)
        {
            this.endpointId = endpointId;
        }

        public event SessionCreatedDelegate OnSessionCreated
        {
            add { VirtualAudioSystem.Current.AddSessionCreated(endpointId, value); }
            remove { VirtualAudioSystem.Current.RemoveSessionCreated(endpointId, value); }
        }

        public void RefreshSessions()
        {
            var system = VirtualAudioSystem.Current;
            sessions = new SessionCollection(system.Read().Sessions
                .Where(s => s.EndpointId == endpointId)
                .Select(s => new AudioSessionControl(new VirtualAudioSystem.Session(system, s))).ToList());
        }

        public SessionCollection Sessions
        {
            get
            {
                if (sessions == null)
                    RefreshSessions();
                return sessions;
            }
        }
    }

    public class SessionCollection
    {
        readonly List<AudioSessionControl> sessions;

        internal SessionCollection(List<AudioSessionControl> sessions)
        {
            this.sessions = sessions;
        }

        public int Count => sessions.Count;

        public AudioSessionControl this[int index] => sessions[index];
    }

    public class AudioSessionControl
    {
        readonly VirtualAudioSystem.Session session;

        public AudioSessionControl(IAudioSessionControl audioSessionControl)
        {
            session = (VirtualAudioSystem.Session)audioSessionControl;
        }

        public uint GetProcessID => (uint)session.Line.ProcessId;

        public bool IsSystemSoundsSession => session.Line.IsSystem;

        public AudioSessionState State
        {
            get
            {
                session.GetState(out AudioSessionState state);
                return state;
            }
        }

        public void RegisterEventClient(IAudioSessionEventsHandler eventClient)
        {
            session.System.AddSessionHandler(session.Line.Key, eventClient);
        }

        public void UnRegisterEventClient(IAudioSessionEventsHandler eventClient)
        {
            session.System.RemoveSessionHandler(session.Line.Key, eventClient);
        }
    }
}
