/*
 * Switches the application's UI language at run time. SetLocale turns the requested language into
 * a mapped locale name and builds a CultureInfo from it. It applies that culture to Flow's
 * resources, then has OverrideResourceManager load a language DLL from a Languages subfolder
 * beside this assembly and install its resources for SmartAudio.Localization. The order matters:
 * the override resets that library's culture to null, so SetLocale sets it again afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;
using Flow.Core;
using Flow.Properties;
using Forms = System.Windows.Forms;
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using SmartAudio;
using SmartAudio.Localization;
using Timer = System.Windows.Forms.Timer;

namespace Flow {
    public class SetLocalization {
        public void SetLocale(string language)
        {
            /*
             * Generate temporary locale table
             */
            LocalizationTable emptyTable = LocalizationManager.LocalizationTable;

            /*
             * Map language's name to valid locale's name
             */
            string mappedLanguageName = LocalizationManager.GetMappedName(language);

            FlowLog.Log(
                "SmartAudioApp:SetLocale()",
                Severity.Note,
                "Initial language name: '" + language + "'; " +
                "mapped language name: '" + mappedLanguageName + "'");

            try
            {
                /*
                 * Set locale
                 */
                CultureInfo languageCultureInfo = new CultureInfo(mappedLanguageName);
                Flow.Properties.Resources.Culture = languageCultureInfo;
                // The same mapped name selects both the Languages subfolder and the suffix of the
                // resource base name.
                OverrideResourceManager(mappedLanguageName, mappedLanguageName);
                SmartAudio.Localization.Properties.Resources.Culture = languageCultureInfo;
            }
            catch (ArgumentException exc)
            {
                FlowLog.Log(
                    "SmartAudioApp:SetLocale",
                    Severity.Err,
                    exc);
            }
        }


        public void OverrideResourceManager(
            string language, string locale)
        {
            try
            {
                // Language folders are found relative to the directory holding this class's
                // assembly.
                FileInfo curModule = new FileInfo(GetType().Assembly.Location);
                // For example, "de-DE" yields <assembly dir>\Languages\de-DE\ followed by
                // LocalizationManager.LocaleDLLName.
                string localeFile =
                    curModule.DirectoryName + "\\" +
                    "Languages" + "\\" +
                    language + "\\" +
                    LocalizationManager.LocaleDLLName;

                // When the file is absent, only a log entry is made and the current resource
                // manager stays in place.
                if (File.Exists(localeFile))
                {
                    Assembly firstLanguageAssembly =
                        Assembly.LoadFile(localeFile);
                    // The base name must match an embedded resource in the loaded DLL, e.g.
                    // "SmartAudio.Properties.Resources.de-DE".
                    ResourceManager newManager =
                        new ResourceManager(
                            string.Format(
                                "SmartAudio.Properties.Resources.{0}",
                                locale),
                            firstLanguageAssembly);
                    // With Culture null, lookups fall back to the thread's current UI culture
                    // until SetLocale assigns it again.
                    SmartAudio.Localization.Properties.Resources.Culture = null;
                    SmartAudio.Localization.Properties.Resources.ResourceManager =
                        newManager;
                }
                else
                {
                    FlowLog.Log(
                        "SmartAudioApp::OverrideResourceManager()",
                        Severity.Err,
                        "Language file (" + localeFile + ") not found");
                }
            }
            catch (Exception exc)
            {
                // Load failures are logged and not rethrown, so SetLocale still goes on to set the
                // culture.
                FlowLog.Log(
                    "SmartAudioApp::OverrideResourceManager()",
                    Severity.Err,
                    "Error while overriding resource manager",
                    exc);
            }
        }
    }
}
