using Flow.Core.Mediator;

namespace Flow.Core.Mediator
{
        /// <summary>
        /// Defines the messages sent to colleagues through the mediator
        /// </summary>
        public enum Messages
        {
            /// <summary>
            /// Names are in pairs of render and capture messages; the order fixes the underlying
            /// int values, so any code that stores or compares those numbers relies on it.
            /// </summary>
            DefaultRenderDeviceChanged, DefaultCaptureDeviceChanged,
            RenderDeviceAdded, CaptureDeviceAdded,
            RenderDeviceUnplugged, CaptureDeviceUnplugged,
            UpdateEndpointDisplay, UnmuteEvent,
            HighContrastChange, WindowVisibleChanged
        }
}
