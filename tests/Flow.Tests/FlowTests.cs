/*
 * Runs Flow end to end inside a TestWorld. Each fact builds a fresh world, starts or calls the
 * application code, and checks the effects through the data folder, the log text written since the
 * world was made, the AppSync registry key and the open forms. Start follows the startup order,
 * and Field reads private controls by reflection so tests can click menu items and buttons. Waits
 * go through TestWorld.Until, which pumps window messages so that device and process changes can
 * reach the form before a condition is checked.
 */
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Flow.Core;
using Xunit;

namespace Flow.Tests
{
    public class FlowTests
    {
        /// <summary>
        /// Lines written to the device file; the start test rewrites the Speakers role list with
        /// Replace, so the role text here must match that call exactly.
        /// </summary>
        public const string Speakers = "render {spk} active 1 yes console,multimedia,communications Speakers";
        public const string Headphones = "render {hp} unplugged 3 - - Headphones";
        public const string Microphone = "capture {mic} active 4 - console,multimedia,communications Microphone";

        /// <summary>Starts Flow as Program.Main does, in this test's world.</summary>
        public static FormMain Start()
        {
            // Configuration first, then output options, then the form; Show is called so the form
            // is live when tests read FormMain.Instance and the log.
            SmartAudioConfiguration.CreateConfiguration();
            Options.SetUpForOutputProcessing();
            FormMain form = new FormMain();
            form.Show();
            return form;
        }

        /// <summary>
        /// Finds an instance field by name, public or not, and casts it to T; designer controls are
        /// private, hence NonPublic. A wrong name gives a null FieldInfo and so a
        /// NullReferenceException, and a wrong type gives an InvalidCastException.
        /// </summary>
        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        [Fact]
        public void Start_CreatesDatabaseShowsDefaultIconAndFollowsDevices()
        {
            using (var world = new TestWorld(Speakers, Headphones, Microphone))
            {
                FormMain form = Start();
                // Flow.db appears in the world's folder because TestWorld points both
                // Options.flowDirectory and the DataDirectory slot there.
                Assert.True(File.Exists(Path.Combine(world.Folder, "Flow.db")));
                Assert.Same(form, FormMain.Instance);
                Assert.Contains("Tray icon=Default", world.LogSince);
                // Callbacks are hooked asynchronously, so wait until both active devices report
                // them; the unplugged Headphones line is not expected here.
                TestWorld.Until(() => world.LogSince.Contains("SetupMediaSessionCallbacks: Callbacks added for: Speakers") && world.LogSince.Contains("Callbacks added for: Microphone"));

                // Moves the console and multimedia roles from Speakers onto an active Headphones
                // line, leaving Speakers with communications only and Microphone unchanged.
                world.Devices(Speakers.Replace("console,multimedia,communications", "communications"), "render {hp} active 3 - console,multimedia Headphones", Microphone);
                // Until re-reads the device file, then polls until Flow has stored {hp} under
                // CurrentEndpoint.
                TestWorld.Until(() => "{hp}".Equals(TestWorld.Registered("CurrentEndpoint")));
            }
        }

        [Fact]
        public void CommandLine_ReadsSwitchesWhateverTheirCase()
        {
            // Switches match whatever their case. Each new CommandLine is expected to clear the
            // flags it is not given, so after the second parse uninstall is false and only
            // LaunchSaOnStartup is true.
            new CommandLine(new[] { "/UnInstall", "/errorrelaunch" });
            Assert.True(CommandLine.UninstallInProgress);
            Assert.True(CommandLine.ErrorRelaunch);
            Assert.False(CommandLine.LaunchSaOnStartup);
            new CommandLine(new[] { "/LAUNCHSA" });
            Assert.False(CommandLine.UninstallInProgress);
            Assert.True(CommandLine.LaunchSaOnStartup);
        }

        [Fact]
        public void LaunchSa_StartsTheSmartAudioGuiOrLogsWhyNot()
        {
            using (var world = new TestWorld())
            {
                // The constructor cleared the key, so there is no SmartAudioGuiPath; the call logs
                // the empty path in quotes instead of starting anything.
                FormMain.OpenSmartAudioGui();
                Assert.Contains("SmartAudio GUI not started: ''", world.LogSince);
                string gui = Path.Combine(world.Folder, "smartaudio.sh"), started = Path.Combine(world.Folder, "started");
                // A shell script that creates a marker file proves the GUI was started;
                // WaitForExit makes sure chmod has finished before the path is registered.
                File.WriteAllText(gui, "#!/bin/sh\ntouch " + started + "\n");
                Process.Start("chmod", "+x " + gui).WaitForExit();
                TestWorld.SetRegistry("SmartAudioGuiPath", gui);
                FormMain.OpenSmartAudioGui();
                // The launch is not awaited, so poll for the marker.
                TestWorld.Until(() => File.Exists(started));
            }
        }

        [Fact]
        public void Uninstall_EndsEveryFlowProcessAndShowsNothing()
        {
            using (var world = new TestWorld())
            {
                // A sleeping process named Flow, which the uninstall run is expected to end.
                Process running = Process.GetProcessById(world.Program("Flow"));
                // Started as the README starts Flow, so the uninstaller is a Flow process too.
                string runtime = Path.Combine(world.Folder, "runtime", "Flow");
                Directory.CreateDirectory(Path.GetDirectoryName(runtime));
                File.Copy("/usr/bin/mono-sgen", runtime);
                // The Flow assembly is passed as the runtime's first argument, and UseShellExecute
                // false starts the copied runtime directly.
                Process uninstall = Process.Start(new ProcessStartInfo(runtime, "\"" + typeof(FormMain).Assembly.Location + "\" /uninstall") { UseShellExecute = false });
                // Up to 30 s for the uninstall run to exit, then up to 5 s more for the sleeping
                // Flow process; an exit code of 0 and no tray log line mean it ended without
                // showing anything.
                Assert.True(uninstall.WaitForExit(30000));
                Assert.True(running.WaitForExit(5000));
                Assert.Equal(0, uninstall.ExitCode);
                Assert.DoesNotContain("Tray icon", world.LogSince);
            }
        }

        [Fact]
        public void YoutubeScreen_ShowsRowsAndSavesTheChoice()
        {
            using (var world = new TestWorld(Speakers, Microphone))
            {
                FormMain main = Start();
                // The rows are added after Start, so the screen opened next must read them from
                // the database.
                using (var context = new MyDbContext())
                {
                    context.YoutubeContentData.Add(new YoutubeContentData("en", "Music", 1, null, null));
                    context.YoutubeContentData.Add(new YoutubeContentData("en", "Gaming", 6, null, 3));
                    context.SaveChanges();
                }
                Field<ToolStripMenuItem>(main, "youtubeToolStripMenuItem").PerformClick();
                // Single fails unless exactly one ChangeUserProcessingYoutubeForm is open after
                // the menu click.
                var screen = Application.OpenForms.OfType<ChangeUserProcessingYoutubeForm>().Single();
                var rows = Field<TableLayoutPanel>(screen, "tableLayoutPanel2");
                // Labels and buttons follow row order; each button is named after its content type
                // and has an image.
                Assert.Equal(new[] { "Music", "Gaming" }, rows.Controls.OfType<Label>().Select(l => l.Text));
                var buttons = rows.Controls.OfType<Button>().ToList();
                Assert.Equal(new[] { "Music", "Gaming" }, buttons.Select(b => b.Name));
                Assert.All(buttons, b => Assert.NotNull(b.Image));

                // The Gaming button is clicked first, then the screen's menu item. The asserts
                // read from a new context, so the choice must already be saved: UserSelect 1 on
                // Gaming and still null on Music.
                buttons[1].PerformClick();
                Field<ToolStripMenuItem>(screen, "musicToolStripMenuItem").PerformClick();
                using (var context = new MyDbContext())
                {
                    Assert.Equal(1, context.YoutubeContentData.Single(r => r.ContentType == "Gaming").UserSelect);
                    Assert.Null(context.YoutubeContentData.Single(r => r.ContentType == "Music").UserSelect);
                }

                // button1 closes the screen, which leaves it disposed.
                Field<Button>(screen, "button1").PerformClick();
                Assert.True(screen.IsDisposed);
            }
        }

        [Fact]
        public void FlowDbContext_InitializeCreatesFiveTablesAndCategoryLooksAtLoadedRows()
        {
            using (new TestWorld())
            {
                // Initialize runs on its own context; a second context lists the user tables from
                // sqlite_master by name, skipping SQLite's internal sqlite_ tables.
                new MyDbContext().Initialize();
                using (var context = new MyDbContext())
                {
                    var tables = context.Database.SqlQuery<string>("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name").ToList();
                    Assert.Equal(new[] { "audioapplicationdata", "audiowebsitedata", "dailymotioncontentdata", "vimeocontentdata", "youtubecontentdata" }, tables);
                    context.AudioApplicationData.Add(new AudioApplicationData("player", 3, DateTime.Now, null));
                    context.AudioWebsiteData.Add(new AudioWebsiteData { Website = "example.org", ContentCategory = 1 });
                    context.VimeoContentData.Add(new VimeoContentData { ContentType = "Film", ContentCategory = 3 });
                    context.DailyMotionContentData.Add(new DailyMotionContentData { ContentType = "News", ContentCategory = 2 });
                    context.YoutubeContentData.Add(new YoutubeContentData("en", "Music", 1, null, null));
                    context.SaveChanges();
                }
                using (var context = new MyDbContext())
                {
                    // YouTubeCategoryExists looks only at rows this context has loaded. It is
                    // false on a fresh context and true after Load, and the name is compared with
                    // case, so "music" is not found.
                    Assert.False(context.YouTubeCategoryExists("Music"));
                    context.YoutubeContentData.Load();
                    Assert.True(context.YouTubeCategoryExists("Music"));
                    Assert.False(context.YouTubeCategoryExists("music"));
                    // Each of the other tables round-trips one row through save and a fresh
                    // context.
                    Assert.Equal(3, context.AudioApplicationData.Single().ContentCategory);
                    Assert.Equal(1, context.AudioWebsiteData.Single().ContentCategory);
                    Assert.Equal("Film", context.VimeoContentData.Single().ContentType);
                    Assert.Equal("News", context.DailyMotionContentData.Single().ContentType);
                }
            }
        }

        [Fact]
        public void Language_LoadsTheMappedLanguageDllOrLogsItMissing()
        {
            // Languages sits beside the localization assembly. A copy of the Options assembly is
            // placed there as the fr-FR resources dll so that the loader finds a file.
            string languages = Path.Combine(Path.GetDirectoryName(typeof(SetLocalization).Assembly.Location), "Languages");
            Directory.CreateDirectory(Path.Combine(languages, "fr-FR"));
            File.Copy(typeof(Options).Assembly.Location, Path.Combine(languages, "fr-FR", "SmartAudio.resources.dll"), true);
            using (var world = new TestWorld())
            {
                try
                {
                    // fr-CA is expected to map to the fr-FR dll, which becomes both the manager's
                    // base name and the culture.
                    new SetLocalization().SetLocale("fr-CA");
                    var manager = SmartAudio.Localization.Properties.Resources.ResourceManager;
                    Assert.Equal("SmartAudio.Properties.Resources.fr-FR", manager.BaseName);
                    Assert.Equal("fr-FR", SmartAudio.Localization.Properties.Resources.Culture.Name);

                    // With the folder gone, de-DE keeps the previous manager and logs that the
                    // en-US dll was not found.
                    Directory.Delete(languages, true);
                    new SetLocalization().SetLocale("de-DE");
                    Assert.Same(manager, SmartAudio.Localization.Properties.Resources.ResourceManager);
                    Assert.Contains("Languages\\en-US\\SmartAudio.resources.dll) not found", world.LogSince);
                }
                finally
                {
                    // The folder lies outside the world's temp folder, so it is removed here even
                    // when an assertion fails.
                    if (Directory.Exists(languages))
                        Directory.Delete(languages, true);
                }
            }
        }
    }
}
