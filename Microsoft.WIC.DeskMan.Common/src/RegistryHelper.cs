/*
 * RegistryHelper wraps one registry subkey, which the constructor opens or creates under a hive,
 * and gives it typed reads and writes. Set picks the RegistryValueKind by dynamic dispatch to the
 * private TypeToRegistryValueKind overloads, so int, long, string, string[] and byte[] are the
 * types with a matching kind. GetProperty and SetProperty use the caller's member name as the
 * value name, so a property can forward to the registry in one line. The Safe variants swallow
 * failures and return the default or false. Set marks IsDirty, and Flush writes the key out.
 */
using System;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Microsoft.WIC.DeskMan.Common
{
    public class RegistryHelper
    {
        private readonly RegistryKey _root;
        private readonly string _baseKey;
        private RegistryKey _subkey;

        public RegistryHelper(RegistryHive hive, string baseKey, bool writable = true)
        {
            _root = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
            _baseKey = baseKey;
            // CreateSubKey opens the key if it exists and creates it otherwise, and writable
            // decides whether Set can succeed.
            _subkey = _root.CreateSubKey(_baseKey, writable);
        }

        public T Get<T>(string name, T defaultValue = default)
        {
            // GetValue returns defaultValue when the name is absent. A DWord value comes back
            // boxed as an int, so for example Get<long> on it fails the cast.
            return (T)_subkey.GetValue(name, defaultValue);
        }

        public bool Set<T>(string name, T value)
        {
            // The cast to dynamic picks the overload by the runtime type of value. A null, or a
            // value of any other type, finds no single overload and throws at runtime, and
            // SetPropertySafe turns that into false.
            var kind = this.TypeToRegistryValueKind((dynamic)value);
            _subkey.SetValue(name, value, kind);
            this.IsDirty = true;
            return true;
        }

        /// <summary>
        /// With CallerMemberName, a property named Theme that calls GetProperty() reads the value
        /// named "Theme".
        /// </summary>
        public T GetProperty<T>(T defaultValue = default, [CallerMemberName] string name = null) => this.Get<T>(name, defaultValue);
        public bool SetProperty<T>(T value, [CallerMemberName] string name = null) => this.Set(name, value);

        /// <summary>
        /// A stored value of the wrong type throws InvalidCastException on the cast; that value is
        /// deleted so the next read falls back to the default, unless the key is read-only.
        /// </summary>
        public T GetPropertySafe<T>(T defaultValue = default, [CallerMemberName] string name = null)
        {
            try
            {
                return this.Get(name, defaultValue);
            }
            catch (System.InvalidCastException)
            {
                try
                {
                    _subkey.DeleteValue(name);
                }
                catch (System.UnauthorizedAccessException)
                {
                    // A read-only key keeps the value
                }
            }
            catch (System.Exception)
            {
                // Ignore all errors
            }

            // This line is reached only after an exception, and the default is returned even when
            // the delete succeeded.
            return defaultValue;
        }

        public bool SetPropertySafe<T>(T value, [CallerMemberName] string name = null)
        {
            try
            {
                return this.Set(name, value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only Set changes this flag, and nothing in this class clears it.
        /// </summary>
        public bool IsDirty = false;
        public bool IsOpened => _subkey != null;
        public void Flush() => _subkey.Flush();

        private RegistryValueKind TypeToRegistryValueKind(int x) => RegistryValueKind.DWord;
        private RegistryValueKind TypeToRegistryValueKind(long x) => RegistryValueKind.QWord;
        private RegistryValueKind TypeToRegistryValueKind(string x) => RegistryValueKind.String;
        private RegistryValueKind TypeToRegistryValueKind(string[] x) => RegistryValueKind.MultiString;
        private RegistryValueKind TypeToRegistryValueKind(byte[] x) => RegistryValueKind.Binary;
    }
}
