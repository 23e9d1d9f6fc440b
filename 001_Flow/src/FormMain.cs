using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Flow.AudioEnhancements;
using Flow.Core;
using Flow.Core.WinSDKHelpers;
using Flow.NAudio;
using Flow.Properties;
using Flow.SessionManagement;
using Microsoft.Win32;

namespace Flow
{
    /// <summary>
    /// Flow's main window and tray icon; starts the device and session monitoring and shows the
    /// current output mode.
    /// </summary>
    public partial class FormMain : Form
    {
        public static FormMain Instance;

        /// <summary>
        /// Default, then one state per output mode 0-7.
        /// </summary>
        public enum IconStates
        {
            Default,
            Bypass,
            Music,
            Voice,
            Movie,
            VoIP,
            Generic,
            Game,
            Browser
        }

        public EnhancementPlugin _enhancementClient = new EnhancementPlugin();
        public SessionManager sessionMgr = new SessionManager();
        DeviceEventNotifications deviceEventNotifications;

        public FormMain()
        {
            Instance = this;
            InitializeComponent();
            Text = BrandingString;
            notifyIcon.Text = BrandingString;
            GetIcon(IconStates.Default);
        }

        /// <summary>
        /// Product name shown in the title, tray and About box.
        /// </summary>
        public string BrandingString
        {
            get
            {
                string branding = Application.ProductName;
                RegistryUtils.ReadString(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "Branding", ref branding);
                return branding;
            }
        }

        /// <summary>
        /// True when the About box shows the branding image instead of the branding text.
        /// </summary>
        public bool BandObranding
        {
            get
            {
                int bandObranding = 0;
                RegistryUtils.ReadInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "BandOBranding", ref bandObranding);
                return bandObranding == 1;
            }
        }

        public bool IsVoipCallInProgress
        {
            get { return sessionMgr.recordSessions.IsVoipCallInProgress; }
        }

        /// <summary>
        /// Starts the SmartAudio GUI, another program whose path the driver's installer leaves.
        /// </summary>
        public static void OpenSmartAudioGui()
        {
            string path = string.Empty;
            RegistryUtils.ReadString(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "SmartAudioGuiPath", ref path);
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                FlowLog.Log("Flow.FormMain.OpenSmartAudioGui", Severity.Error, "SmartAudio GUI not started: '" + path + "'", ex);
            }
        }

        /// <summary>
        /// Hands the output mode to the enhancement and shows its icon; -1 shows the default icon.
        /// Called from the session threads too.
        /// </summary>
        public void ChangeOutputMode(int mode, bool startup)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => ChangeOutputMode(mode, startup)));
                return;
            }
            _enhancementClient.SetOutputMode(mode);
            GetIcon((IconStates)(mode + 1));
        }

        public void GetIcon(IconStates state)
        {
            switch (state)
            {
                case IconStates.Bypass:
                    notifyIcon.Icon = Resources.notallowed1;
                    break;
                case IconStates.Music:
                    notifyIcon.Icon = Resources.music1;
                    break;
                case IconStates.Voice:
                    notifyIcon.Icon = Resources.speechbubbles1;
                    break;
                case IconStates.Movie:
                    notifyIcon.Icon = Resources.video1;
                    break;
                case IconStates.VoIP:
                    notifyIcon.Icon = Resources.phone1;
                    break;
                case IconStates.Generic:
                    notifyIcon.Icon = Resources.backgroundgeneric;
                    break;
                case IconStates.Game:
                    notifyIcon.Icon = Resources.game1;
                    break;
                case IconStates.Browser:
                    notifyIcon.Icon = Resources.backgroundBrowser;
                    break;
                default:
                    notifyIcon.Icon = Resources.Flow;
                    break;
            }
            FlowLog.Log("Flow.FormMain.GetIcon", Severity.Info, "Tray icon=" + state);
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // The session monitors Invoke on this window, so they start once its handle exists.
            sessionMgr.audioSessions.ChangeOutputModeCallback = ChangeOutputMode;
            sessionMgr.audioSessions.SetupMediaSessionCallbacks();
            sessionMgr.recordSessions.ResetRecordingSessionMonitoring();
            deviceEventNotifications = new DeviceEventNotifications();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            notifyIcon.Visible = false;
            FlowLog.SaveOnExit();
        }

        private void youtubeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new ChangeUserProcessingYoutubeForm().Show();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowAboutBox();
        }

        /// <summary>
        /// The About box is a WPF control, shown in a WPF window that its close button closes.
        /// </summary>
        void ShowAboutBox()
        {
            AboutBox aboutBox = new AboutBox();
            System.Windows.Window window = new System.Windows.Window
            {
                Title = BrandingString,
                Content = aboutBox,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStyle = System.Windows.WindowStyle.None,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            aboutBox._close.Click += (s, args) => window.Close();
            window.Show();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
