/*
 * Drives the full program, launched with Start, through changes of the virtual device file and
 * checks how it reacts. The checks cover the registry values it writes, the tray icons and
 * callback setups it logs, the endpoint type it reports, and the output mode it picks from program
 * audio sessions. Each step is a world.Devices call listing device and session lines. Most effects
 * are awaited with TestWorld.Until or TestWorld.Settle, because they follow notifications raised
 * when the file is read again.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Flow.NAudio;
using Flow.SessionManagement.RecordingSessions;
using NAudio.CoreAudioApi;
using Xunit;
using static Flow.Tests.FlowTests;
using EndpointType = Flow.NAudio.NotificationClientImplementation.RenderEndpointType;

namespace Flow.Tests
{
    public class DeviceAndModeTests
    {
        /// <summary>
        /// Counts literal occurrences, since Regex.Escape keeps characters such as '.' literal. For
        /// example, Count("a.b a.b", "a.b") is 2 and "axb" would not match.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void DefaultRenderChange_SwitchesEnhancementEndpointOrResetsIcon()
        {
            using (var world = new TestWorld(Speakers, Headphones, Microphone))
            {
                Start();
                Assert.Equal(EndpointType.Speaker, NotificationClientImplementation.GetEndpointType());

                // {hp} becomes the console and multimedia default, so it is expected to be stored
                // as CurrentEndpoint with HeadphoneProfile 1, while the internal speaker stays
                // {spk}.
                world.Devices("render {spk} active 1 yes communications Speakers", "render {hp} active 3 - console,multimedia Headphones", Microphone);
                TestWorld.Until(() => "{hp}".Equals(TestWorld.Registered("CurrentEndpoint")) && 1.Equals(TestWorld.Registered("HeadphoneProfile")));
                Assert.Equal(EndpointType.Headphone, NotificationClientImplementation.GetEndpointType());
                Assert.Equal("{spk}", NotificationClientImplementation.InternalSpeakerId);

                // With the defaults back on {spk}, CurrentEndpoint returns to {spk} and
                // HeadphoneProfile to 0.
                world.Devices(Speakers, "render {hp} active 3 - - Headphones", Microphone);
                TestWorld.Until(() => "{spk}".Equals(TestWorld.Registered("CurrentEndpoint")) && 0.Equals(TestWorld.Registered("HeadphoneProfile")));

                // Counting before the change lets the wait look for exactly one new Default icon
                // line, however many earlier steps logged one.
                int icons = Count(world.LogSince, "Tray icon=Default");
                // {usb} (form factor 2) takes the console and multimedia defaults. The only
                // expected reaction is a tray icon reset, with CurrentEndpoint left at {spk}.
                world.Devices("render {spk} active 1 yes communications Speakers", "render {usb} active 2 - console,multimedia USB Audio", Microphone);
                TestWorld.Until(() => Count(world.LogSince, "Tray icon=Default") == icons + 1);
                Assert.Equal("{spk}", TestWorld.Registered("CurrentEndpoint"));
            }
        }

        [Fact]
        public void GetEndpointType_ClassifiesOnlySupportedEndpoints()
        {
            using (var world = new TestWorld("render {spdif} active 8 yes - Digital Output", "render {hs} active 5 - console,multimedia Headset"))
            {
                // Only the {hs} headset is default, so the type is Headset. No endpoint qualifies
                // as the internal speaker, which gives an empty ID.
                Assert.Equal(EndpointType.Headset, NotificationClientImplementation.GetEndpointType());
                Assert.Equal(string.Empty, NotificationClientImplementation.InternalSpeakerId);
                // These asserts follow each change without Until, so the type is expected to come
                // from the file at call time. Both the default {spdif} and, later, no default at
                // all give Unknown.
                world.Devices("render {spdif} active 8 yes console,multimedia Digital Output", "render {hs} active 5 - - Headset");
                Assert.Equal(EndpointType.Unknown, NotificationClientImplementation.GetEndpointType());
                world.Devices("render {hs} active 5 - - Headset");
                Assert.Equal(EndpointType.Unknown, NotificationClientImplementation.GetEndpointType());
            }
        }

        [Fact]
        public void CaptureChangesAndNewEndpoints_AreMonitored()
        {
            const string Headset = "capture {hsmic} unplugged 5 - - Headset Mic";
            using (var world = new TestWorld(Speakers, Headphones, Microphone, Headset, "capture {usbmic} unplugged 4 - - USB Mic"))
            {
                FormMain form = Start();
                world.AddApplication("flowvoip", 4, null);
                // Callbacks for the active Microphone must be in place before the capture devices
                // change.
                TestWorld.Until(() => world.LogSince.Contains("Monitor: Callbacks added for: Microphone"));

                // {mic} keeps console and multimedia, and {hsmic} gains communications while still
                // unplugged. The new active {line} also lists communications, and as the only
                // active one with that role it becomes that default.
                world.Devices(Speakers, Headphones, "capture {mic} active 4 - console,multimedia Microphone", "capture {usbmic} unplugged 4 - - USB Mic",
                    "capture {hsmic} unplugged 5 - communications Headset Mic", "capture {line} active 4 - communications Line In");
                TestWorld.Until(() => world.LogSince.Contains("Monitor: Callbacks added for: Line In"));
                // Settle lets further readings pass, so a second callback setup for Headset Mic
                // would show in the count.
                TestWorld.Settle();
                Assert.Equal(1, Count(world.LogSince, "Monitor: Callbacks added for: Headset Mic"));
                Assert.Equal(DeviceState.Active, RecordSessionNotifications.enumerateState);

                int voip = world.Program("flowvoip");
                world.Devices(Speakers, "render {hp} active 3 - - Headphones", "capture {mic} active 4 - console,multimedia Microphone",
                    "capture {usbmic} active 4 - - USB Mic", "capture {line} active 4 - communications Line In", "session {usbmic} " + voip + " active");
                TestWorld.Until(() => form.IsVoipCallInProgress && world.LogSince.Contains("SetupCallbackForNewEndpoint: Callbacks added for: Headphones"));
            }
        }

        [Fact]
        public void ProgramSessions_SwitchOutputModeAndRestoreIt()
        {
            using (var world = new TestWorld(Speakers, Microphone))
            {
                FormMain form = Start();
                world.AddApplication("flowvideo", 3, null);
                world.AddApplication("flowvoice", 1, 2);
                TestWorld.Until(() => world.LogSince.Contains("SetupMediaSessionCallbacks: Callbacks added for: Speakers"));
                // Live view of the tracked sessions, read again at each wait below.
                var tracked = form.sessionMgr.audioSessions._audioNotifications;
                int video = world.Program("flowvideo"), voice = world.Program("flowvoice");

                // Doubled braces give a literal {spk}, so for a process ID of 1234 the line reads
                // "session {spk} 1234 active".
                world.Devices(Speakers, Microphone, $"session {{spk}} {video} active");
                // With only the video program playing, OutputMode is expected to be 3 and the tray
                // icon Movie.
                TestWorld.Until(() => 3.Equals(TestWorld.Registered("OutputMode")));
                Assert.Contains("Tray icon=Movie", world.LogSince);

                world.Devices(Speakers, Microphone, $"session {{spk}} {video} active", $"session {{spk}} {voice} active");
                // An active voice session next to the video is expected to switch the mode to 2.
                TestWorld.Until(() => 2.Equals(TestWorld.Registered("OutputMode")));

                world.Devices(Speakers, Microphone, $"session {{spk}} {video} active", $"session {{spk}} {voice} inactive");
                // Voice going inactive returns the mode to 3.
                TestWorld.Until(() => 3.Equals(TestWorld.Registered("OutputMode")));

                world.Devices(Speakers, Microphone, $"session {{spk}} {video} active");
                // Dropping the voice line is expected to remove its session from the tracked set.
                TestWorld.Until(() => !tracked.Values.Any(s => s.processId == voice));

                world.Devices(Speakers, Microphone, $"session {{spk}} {video} expired");
                // The video session expiring clears the tracked set, writes -1, and leaves the
                // Default tray icon as the last log line.
                TestWorld.Until(() => (-1).Equals(TestWorld.Registered("OutputMode")) && tracked.Count == 0);
                Assert.EndsWith("Tray icon=Default", world.LogSince.Trim());
            }
        }

        [Fact]
        public void SessionEnd_FallsBackToVoiceDuringVoipCall()
        {
            using (var world = new TestWorld(Speakers, Microphone))
            {
                FormMain form = Start();
                world.AddApplication("flowvideo", 3, null);
                world.AddApplication("flowvoip", 4, null);
                TestWorld.Until(() => world.LogSince.Contains("SetupMediaSessionCallbacks: Callbacks added for: Speakers"));
                int video = world.Program("flowvideo"), voip = world.Program("flowvoip");

                // The voip session on {mic} marks a call while the video session sets mode 3. Once
                // the video line is gone, mode 2 is expected for the call still running.
                world.Devices(Speakers, Microphone, $"session {{mic}} {voip} active", $"session {{spk}} {video} active");
                TestWorld.Until(() => 3.Equals(TestWorld.Registered("OutputMode")) && form.IsVoipCallInProgress);
                world.Devices(Speakers, Microphone, $"session {{mic}} {voip} active");
                TestWorld.Until(() => 2.Equals(TestWorld.Registered("OutputMode")));
            }
        }

        [Fact]
        public void UntrackedProgramsAndLateVoipSessions()
        {
            using (var world = new TestWorld(Speakers, Microphone))
            {
                FormMain form = Start();
                world.AddApplication("flowmusic", 1, null);
                world.AddApplication("flowvoip", 4, null);
                TestWorld.Until(() => world.LogSince.Contains("SetupMediaSessionCallbacks: Callbacks added for: Speakers"));
                var tracked = form.sessionMgr.audioSessions._audioNotifications;
                int music = world.Program("flowmusic"), other = world.Program("flowother"), voip = world.Program("flowvoip");

                // flowmusic was added as an application and flowother was not, yet both are
                // expected to be skipped, leaving nothing tracked and OutputMode never written.
                world.Devices(Speakers, Microphone, $"session {{spk}} {music} active", $"session {{spk}} {other} active");
                TestWorld.Until(() => world.LogSince.Contains("Process skipped=flowmusic") && world.LogSince.Contains("Process skipped=flowother"));
                Assert.Empty(tracked);
                Assert.Null(TestWorld.Registered("OutputMode"));

                world.Devices(Speakers, Microphone, $"session {{spk}} {voip} inactive");
                // An inactive voip session is not tracked within the first second. Later it is
                // expected under the key "<process ID>-{spk}", for example "1234-{spk}", with mode
                // 4.
                TestWorld.Settle(1000);
                Assert.Empty(tracked);
                TestWorld.Until(() => tracked.ContainsKey(voip + "-{spk}") && 4.Equals(TestWorld.Registered("OutputMode")));
            }
        }
    }
}
