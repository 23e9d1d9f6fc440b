/*
 * Checks the core audio layer against device lines in the format VirtualAudioSystem reads. The
 * tests cover which endpoints count as speakers or headphones, how the line-out and
 * powered-speaker registry flags are read, and how endpoint notifications reach the mediator's
 * colleagues or the endpoint GUI. One test checks that the database context creates its tables.
 * Each test runs inside a TestWorld that is disposed at the end of its using block.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Flow.Core;
using Flow.Core.Mediator;
using NAudio.CoreAudioApi;
using Xunit;
using CoreClient = Flow.Core.Client;

namespace Flow.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Active render endpoint with form factor 1, the speakers property, and all three default
        /// roles.
        /// </summary>
        const string Speakers = "render {spk} active 1 yes console,multimedia,communications Speakers";
        /// <summary>
        /// Active capture endpoint with form factor 4, no speakers property, and default for all
        /// roles.
        /// </summary>
        const string Microphone = "capture {mic} active 4 - console,multimedia,communications Microphone";

        [Fact]
        public void EndpointEnumeration_FindsSupportedSpeakerAndHeadphoneIds()
        {
            using (new TestWorld(
                "render {spdif} active 8 yes - Digital Output",
                Speakers,
                "render {jack} unplugged 3 - - Headphone Jack",
                "render {headset} active 5 - - Headset",
                Microphone))
            {
                // Without the flag, {spdif} (form factor 8), the unplugged {jack} and the capture
                // {mic} are left out, leaving {spk}, {headset} in file order. With true, {spdif}
                // joins at its file position.
                Assert.Equal(new[] { "{spk}", "{headset}" }, AudioEndpointEnumeration.GetSupportedEndpoints(DataFlow.Render, DeviceState.Active, false).Select(d => d.ID));
                Assert.Equal(new[] { "{spdif}", "{spk}", "{headset}" }, AudioEndpointEnumeration.GetSupportedEndpoints(DataFlow.Render, DeviceState.Active, true).Select(d => d.ID));
                var enumeration = new AudioEndpointEnumeration();
                Assert.Equal("{spk}", enumeration.GetSpeakerId());
                Assert.Equal("{headset}", enumeration.GetHeadphoneId(false));
                // GetHeadphoneId(true) is expected to reach the unplugged {jack}, while false
                // stops at the active {headset}.
                Assert.Equal("{jack}", enumeration.GetHeadphoneId(true));
            }
        }

        [Fact]
        public void EndpointEnumeration_EmptyWithoutSpeakerOrHeadphone()
        {
            // {usb} shares form factor 1 with {spk} but lacks the speakers property, and {hdmi}
            // has the property but form factor 9, so neither is expected to count as a speaker.
            using (new TestWorld("render {hdmi} active 9 yes console,multimedia Monitor", "render {usb} active 1 - - USB Audio", Microphone))
            {
                var enumeration = new AudioEndpointEnumeration();
                Assert.Equal(string.Empty, enumeration.GetSpeakerId());
                Assert.Equal(string.Empty, enumeration.GetHeadphoneId(true));
            }
        }

        [Fact]
        public void LineOutAndPoweredSpeaker_OnlyValueOneIsOn()
        {
            using (new TestWorld())
            {
                Assert.False(AudioEndpointEnumeration.IsLineOut());
                Assert.False(AudioEndpointEnumeration.IsPoweredSpeaker());
                // Only the integer 1 counts as on. The value 2, the string "1" and no value at all
                // all leave the flag false.
                TestWorld.SetRegistry("LineOutStatus", 1);
                TestWorld.SetRegistry("PoweredSpeakerStatus", 2);
                Assert.True(AudioEndpointEnumeration.IsLineOut());
                Assert.False(AudioEndpointEnumeration.IsPoweredSpeaker());
                TestWorld.SetRegistry("PoweredSpeakerStatus", "1");
                Assert.False(AudioEndpointEnumeration.IsPoweredSpeaker());
            }
        }

        [Fact]
        public void NotificationClient_PassesDeviceEventsToColleaguesOrGui()
        {
            const string Headphones = "render {hp} unplugged 3 - - Headphones";
            using (var world = new TestWorld(Speakers, Headphones, Microphone, "capture {line} unplugged 4 - - Line In"))
            {
                // Mediator messages may arrive on the polling timer's thread, so they are
                // collected in a concurrent queue and awaited with Until.
                var messages = new ConcurrentQueue<string>();
                AudioMediator.Instance.Register(Messages.DefaultRenderDeviceChanged, id => messages.Enqueue("default " + id));
                AudioMediator.Instance.Register(Messages.RenderDeviceAdded, device => messages.Enqueue("render added " + ((MMDevice)device).ID));
                AudioMediator.Instance.Register(Messages.CaptureDeviceAdded, device => messages.Enqueue("capture added " + ((MMDevice)device).ID));
                AudioMediator.Instance.Register(Messages.RenderDeviceUnplugged, id => messages.Enqueue("render unplugged " + id));
                AudioMediator.Instance.Register(Messages.CaptureDeviceUnplugged, id => messages.Enqueue("capture unplugged " + id));
                var client = new CoreClient.NotificationClientImplementation();
                int guiRefreshes = 0;
                client.DefaultEndpointChangedCallback = () => guiRefreshes++;
                new MMDeviceEnumerator().RegisterEndpointNotificationCallback(client);
                try
                {
                    // The endpoint GUI refreshes instead of telling the colleagues.
                    AudioEndpointRepository.Instance.IsEndpointGui = true;
                    // {hp} turns active and takes the console and multimedia defaults from {spk}.
                    // In GUI mode the expected outcome is one GUI refresh and the render-added
                    // message, with no default-change message.
                    world.Devices("render {spk} active 1 yes communications Speakers", "render {hp} active 3 - console,multimedia Headphones", Microphone, "capture {line} unplugged 4 - - Line In");
                    TestWorld.Until(() => guiRefreshes == 1 && messages.Contains("render added {hp}"));
                    Assert.DoesNotContain(messages, m => m.StartsWith("default"));

                    AudioEndpointRepository.Instance.IsEndpointGui = false;
                    // The defaults return to {spk} and {line} turns active, so the colleagues now
                    // get the default change and a capture-added message.
                    world.Devices(Speakers, "render {hp} active 3 - - Headphones", Microphone, "capture {line} active 4 - - Line In");
                    TestWorld.Until(() => messages.Contains("default {spk}") && messages.Contains("capture added {line}"));

                    world.Devices(Speakers, Headphones, Microphone, "capture {line} active 4 - - Line In");
                    // {hp} going unplugged again is expected to give both the render and the
                    // capture unplugged message. The defaults stay on {spk}, so the default
                    // message from the previous step remains the only one.
                    TestWorld.Until(() => messages.Contains("render unplugged {hp}") && messages.Contains("capture unplugged {hp}"));
                    Assert.Single(messages, m => m.StartsWith("default"));

                    // A device gone again before its lookup is not announced.
                    int count = messages.Count;
                    // {gone} matches no device line, so its lookup finds nothing, and the test
                    // expects no message and no fatal error in the log.
                    client.OnDeviceStateChanged("{gone}", DeviceState.Active);
                    Assert.Equal(count, messages.Count);
                    Assert.DoesNotContain("[FATALERROR]", world.LogSince);
                }
                finally
                {
                    // The repository instance is shared, so the flag is reset even when an
                    // assertion fails, and later tests start outside GUI mode.
                    AudioEndpointRepository.Instance.IsEndpointGui = false;
                }
            }
        }

        [Fact]
        public void CoreDbContext_InitializeCreatesTenTablesOnce()
        {
            using (new TestWorld())
            using (var context = new CoreClient.MyDbContext())
            {
                context.Initialize();
                // Lists the user tables by name, leaving out SQLite's own internal tables.
                var tables = context.Database.SqlQuery<string>("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name").ToList();
                Assert.Equal(new[]
                {
                    "audioapplicationdata", "audioapplicationdatas", "audiowebsitedata", "audiowebsitedatas", "dailymotioncontentdata",
                    "dailymotioncontentdatas", "vimeocontentdata", "vimeocontentdatas", "youtubecontentdata", "youtubecontentdatas"
                }, tables);
                // The test expects a second Initialize to fail on the first existing table rather
                // than skip the tables that are already there.
                var again = Assert.Throws<SQLiteException>(() => context.Initialize());
                Assert.Contains("audioapplicationdata already exists", again.Message);
            }
        }
    }
}
