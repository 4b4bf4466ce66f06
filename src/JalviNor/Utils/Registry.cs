using System;
using System.IO;

namespace JalviNor.Utils
{
    /// <summary>
    /// The phone's registry. It lives in the device folder: Mono's registry under Device/registry.
    /// </summary>
    public class Registry
    {
        public static readonly RegistryKey LocalMachine;

        static Registry()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(FileSystem.Device, "registry"));
            LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
        }
    }

    public class RegistryKey
    {
        private Microsoft.Win32.RegistryKey _Key;

        internal RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            _Key = key;
        }

        private static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
        {
            return key == null ? null : new RegistryKey(key);
        }

        public RegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            return Wrap(_Key.OpenSubKey(name.Trim('\\'), writable));
        }

        public RegistryKey CreateSubKey(string name)
        {
            return Wrap(_Key.CreateSubKey(name.Trim('\\')));
        }

        public object GetValue(string name)
        {
            return _Key.GetValue(name);
        }

        public void SetValue(string name, object value)
        {
            _Key.SetValue(name, value);
        }

        public void Flush()
        {
            _Key.Flush();
        }

        public void Close()
        {
            _Key.Close();
        }
    }
}
