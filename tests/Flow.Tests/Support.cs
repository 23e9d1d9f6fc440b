/*
 * Gives each test its own environment: a fresh temp data folder that Flow's options and the
 * DataDirectory slot point at, a device file named by FLOW_AUDIO_DEVICES, and an emptied AppSync
 * registry key whose earlier values are saved and put back. Tests write device lines with Devices,
 * then call Until or Settle, which refresh the device enumerator before pumping window messages.
 * Log reads the shared Flow.log, and the length recorded at creation lets LogSince return only new
 * text. Dispose kills started programs, disposes open forms and restores the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Flow.Core;
using Microsoft.Win32;
using NAudio.CoreAudioApi;

namespace Flow.Tests
{
    /// <summary>
    /// One test's world: a data folder, a device file for the device stand-in, the AppSync registry
    /// key starting from none (restored afterwards), and programs playing sound.
    /// </summary>
    public sealed class TestWorld : IDisposable
    {
        /// <summary>
        /// A new GUID per world keeps the folders of different tests apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "flow-test-" + Guid.NewGuid().ToString("N"));
        readonly string devices;
        readonly Dictionary<string, object> savedRegistry = new Dictionary<string, object>();
        readonly List<Process> programs = new List<Process>();
        /// <summary>
        /// Field initialisers run before the constructor body, so this is the log length before the
        /// world changes anything; LogSince cuts the log from here.
        /// </summary>
        readonly int logMark = Log.Length;

        public TestWorld(params string[] deviceLines)
        {
            Directory.CreateDirectory(Folder);
            devices = Path.Combine(Folder, "devices.txt");
            Devices(deviceLines);
            Environment.SetEnvironmentVariable("FLOW_AUDIO_DEVICES", devices);
            Options.flowDirectory = Folder;
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            // Saves every value under the key before the whole tree is deleted, so each test
            // starts with no AppSync values; a missing key saves nothing.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GlobalDefinitions.AppSyncKey))
            {
                foreach (string name in key?.GetValueNames() ?? new string[0])
                    savedRegistry[name] = key.GetValue(name);
            }
            // false means no exception is thrown when the key does not exist.
            Registry.LocalMachine.DeleteSubKeyTree(GlobalDefinitions.AppSyncKey, false);
        }

        /// <summary>Replaces the device file in one step, as the stand-in may read it at any time.</summary>
        public void Devices(params string[] lines)
        {
            // Writes a sibling file, then swaps it in with File.Replace, or moves it into place on
            // first use, so readers see the old list or the new one rather than a half-written
            // file.
            string next = devices + ".next";
            File.WriteAllLines(next, lines);
            if (File.Exists(devices))
                File.Replace(next, devices, null);
            else
                File.Move(next, devices);
        }

        public static object Registered(string value)
        {
            // Returns null when the key or the value is absent.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GlobalDefinitions.AppSyncKey))
                return key?.GetValue(value);
        }

        public static void SetRegistry(string value, object data)
        {
            // CreateSubKey opens the key or creates it, so this also works after the constructor
            // has deleted it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(GlobalDefinitions.AppSyncKey))
                key.SetValue(value, data);
        }

        /// <summary>Starts a program of that name (a copy of sleep) and returns its process id.</summary>
        public int Program(string name)
        {
            // The copy of sleep takes the given name so that lookups by process name find it; it
            // runs 120 s unless Dispose kills it first.
            string path = Path.Combine(Folder, name);
            if (!File.Exists(path))
                File.Copy("/bin/sleep", path);
            Process process = Process.Start(new ProcessStartInfo(path, "120") { UseShellExecute = false });
            programs.Add(process);
            return process.Id;
        }

        /// <summary>
        /// Adds one application row through its own context and saves it at once.
        /// </summary>
        public void AddApplication(string processName, int? contentCategory, int? userSelect)
        {
            using (MyDbContext context = new MyDbContext())
            {
                context.AudioApplicationData.Add(new AudioApplicationData(processName, contentCategory, null, userSelect));
                context.SaveChanges();
            }
        }

        /// <summary>Reads the device file now, then pumps the window messages until the condition holds.</summary>
        public static void Until(Func<bool> condition, int milliseconds = 10000)
        {
            // Refreshes first so that the device list reflects the latest file before polling
            // starts.
            MMDeviceEnumerator.Refresh();
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Throws TimeoutException after the limit, 10 s by default; each round pumps
                // messages and sleeps 20 ms, so the condition is checked at most about 50 times a
                // second.
                if (watch.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("Condition not met in " + milliseconds + " ms");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Pumps the window messages for a while, for what must not happen.</summary>
        public static void Settle(int milliseconds = 1500)
        {
            // No condition here: it always runs the full time, 1.5 s by default, so that late
            // reactions have a chance to reach the log.
            MMDeviceEnumerator.Refresh();
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static string Log
        {
            get
            {
                // The folder is created and the file opened with OpenOrCreate, so reading before
                // Flow has logged gives an empty string; FileShare.ReadWrite lets the test read
                // while Flow holds the file open for writing.
                Directory.CreateDirectory(GlobalDefinitions.FlowDirectory);
                using (FileStream stream = new FileStream(Path.Combine(GlobalDefinitions.FlowDirectory, "Flow.log"), FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>What Flow logged since this world was made.</summary>
        public string LogSince => Log.Substring(logMark);

        public void Dispose()
        {
            // Programs that have already exited are skipped.
            foreach (Process program in programs.Where(p => !p.HasExited))
                program.Kill();
            // OpenForms is copied to a list first, because disposing a form removes it from that
            // collection during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            // Clears the device variable and the key, then writes back each saved value, so values
            // a test added are dropped.
            Environment.SetEnvironmentVariable("FLOW_AUDIO_DEVICES", null);
            Registry.LocalMachine.DeleteSubKeyTree(GlobalDefinitions.AppSyncKey, false);
            foreach (KeyValuePair<string, object> value in savedRegistry)
                SetRegistry(value.Key, value.Value);
        }
    }
}
