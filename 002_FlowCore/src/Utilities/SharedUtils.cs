using System;
using System.IO;
using System.Linq;
using NAudio.CoreAudioApi;

namespace Flow.Core.Utilities
{
    public static class SharedUtils
    {
        /// <summary>
        /// Form factors Flow does not process: remote network device, digital pass-through, SPDIF
        /// and display audio.
        /// </summary>
        static readonly uint[] UnsupportedFormFactors = { 0, 7, 8, 9 };

        /// <summary>
        /// Returns the endpoint's form factor, or -1 when its flow is not the one asked for, it has
        /// no form factor, or the form factor is an unsupported one.
        /// </summary>
        public static int IsUnsupportedEndpoint(bool isRender, MMDevice device)
        {
            if (device.DataFlow != (isRender ? DataFlow.Render : DataFlow.Capture))
                return -1;
            for (int i = 0; i < device.Properties.Count; i++)
            {
                if (device.Properties.Get(i).Equals(PropertyKeys.PKEY_AudioEndpoint_FormFactor))
                {
                    uint formFactor = (uint)device.Properties.GetValue(i).Value;
                    return UnsupportedFormFactors.Contains(formFactor) ? -1 : (int)formFactor;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when Flow does not process the endpoint with this id, or no endpoint has it.
        /// </summary>
        public static bool IsUnsupportedEndpoint(bool isRender, string deviceId)
        {
            try
            {
                using (var enumerator = new MMDeviceEnumerator())
                    return IsUnsupportedEndpoint(isRender, enumerator.GetDevice(deviceId)) == -1;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public static bool IsRenderEndpoint(string deviceId)
        {
            try
            {
                using (var enumerator = new MMDeviceEnumerator())
                    return enumerator.GetDevice(deviceId).DataFlow == DataFlow.Render;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool AppIs32Bit => !Environment.Is64BitProcess;

        public static void DirectoryCopy(string source, string target, bool copySubDirs)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            if (copySubDirs)
            {
                foreach (string directory in Directory.GetDirectories(source))
                    DirectoryCopy(directory, Path.Combine(target, Path.GetFileName(directory)), true);
            }
        }
    }
}
