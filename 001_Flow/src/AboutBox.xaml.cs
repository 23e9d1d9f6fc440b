/*
 * Fills in the About panel's branding, version numbers and logo from app-wide singletons and the
 * registry, then listens to the hosting window's key presses. The constructor runs once, after
 * InitializeComponent, so all named controls exist before they are written. Once the control is
 * loaded, two hidden key chords in 64-bit processes copy one of two follower folders over the
 * working directory.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Flow.Core;
using Microsoft.Win32;
using Flow.Core.WinSDKHelpers;
using Flow.Core.Utilities;

namespace Flow
    {
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : UserControl
        {
        public AboutBox ()
            {
            InitializeComponent ();
            // The same branding string is used twice: it replaces the branding label and is
            // appended to the about text.
            tbBranding.Text = FormMain.Instance.BrandingString;
            tbAbout.Text += " " + FormMain.Instance.BrandingString;

            /// ADD SLICE LOGO IN USE
            if (SmartAudioConfiguration.Instance.SliceGuiEnabled)
                {
                this.imgBranding.Source = new System.Windows.Media.Imaging.BitmapImage (new Uri ("/Flow;component/Resources/Branding/Branding3.png", UriKind.Relative));
                }
            else if (SmartAudioConfiguration.Instance.UseHPPremiumLogo)
                {
                this.imgBranding.Source = new System.Windows.Media.Imaging.BitmapImage (new Uri ("/Flow;component/Resources/Branding/Branding4.png", UriKind.Relative));
                }
            else if (SmartAudioConfiguration.Instance.UseHPPremiumGoldLogo)
                {
                this.imgBranding.Source = new System.Windows.Media.Imaging.BitmapImage (new Uri ("/Flow;component/Resources/Branding/Branding3.png", UriKind.Relative));
                }

            // Only one of the logo image and the branding text is visible, so the other still
            // keeps its layout space.
            imgBranding.Visibility = FormMain.Instance.BandObranding ? Visibility.Visible : Visibility.Hidden;
            tbBranding.Visibility = !FormMain.Instance.BandObranding ? Visibility.Visible : Visibility.Hidden;

            // This default is shown unless ReadString overwrites it through the ref argument.
            string driverVersion = "9.0.56.0";
            RegistryUtils.ReadString (RegistryHive.LocalMachine, "SOFTWARE\\Callario", "CurrentDriverVersion", ref driverVersion);
            _driverVersion.Text = driverVersion;
            _softwareVersion.Text = System.Windows.Forms.Application.ProductVersion;
            }

        private void UserControl_Loaded (object sender, RoutedEventArgs e)
            {
            // The handler hangs on the parent window, not this control, so key presses reach it
            // wherever focus is in the window.
            Window.GetWindow (this).KeyDown += new KeyEventHandler (HandleKeyPress);
            }

        void HandleKeyPress (object sender, KeyEventArgs e)
            {
            if (!SharedUtils.AppIs32Bit)
                {
                // The chord is O pressed while Tab and left Shift are held. The copy source and
                // target are both relative to the current working directory.
                if (e.Key == Key.O && (Keyboard.IsKeyDown (Key.Tab) && Keyboard.IsKeyDown (Key.LeftShift)))
                    {
                    SharedUtils.DirectoryCopy (Directory.GetCurrentDirectory () + "\\Follower\\OLD", Directory.GetCurrentDirectory (), false);
                    System.Windows.MessageBox.Show ("Switching VoIP follower to old design");
                    FlowLog.Log ("Flow.AboutBox.HandleKeyPress", Flow.Core.Severity.VERBOSE, "Switching VoIP follower to old design");
                    }
                else if (e.Key == Key.N && (Keyboard.IsKeyDown (Key.Tab) && Keyboard.IsKeyDown (Key.LeftShift)))
                    {
                    SharedUtils.DirectoryCopy (Directory.GetCurrentDirectory () + "\\Follower\\NEW", Directory.GetCurrentDirectory (), false);
                    System.Windows.MessageBox.Show ("Switching VoIP follower to new design");
                    FlowLog.Log ("Flow.AboutBox.HandleKeyPress", Flow.Core.Severity.VERBOSE, "Switching VoIP follower to new design");
                    }
                }
            }
        }
    }
