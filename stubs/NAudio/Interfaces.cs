// Stand-in for the Windows audio devices: the callback interfaces of NAudio's CoreAudioApi that the
// project implements or calls, driven by VirtualAudioSystem instead of the MMDevice COM API.
namespace NAudio.CoreAudioApi.Interfaces
{
    /// <summary>Receives endpoint notifications from an MMDeviceEnumerator.</summary>
    public interface IMMNotificationClient
    {
        void OnDeviceStateChanged(string deviceId, DeviceState newState);
        void OnDeviceAdded(string pwstrDeviceId);
        void OnDeviceRemoved(string deviceId);
        void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId);
        void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key);
    }

    /// <summary>One audio session of an endpoint.</summary>
    public interface IAudioSessionControl
    {
        int GetState(out AudioSessionState state);
    }

    /// <summary>Why a session went away.</summary>
    public enum AudioSessionDisconnectReason
    {
        DisconnectReasonDeviceRemoval,
        DisconnectReasonSessionDisconnected
    }

    /// <summary>Receives the events of one audio session.</summary>
    public interface IAudioSessionEventsHandler
    {
        void OnStateChanged(AudioSessionState state);
        void OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason);
    }
}
