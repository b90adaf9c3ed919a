/*
 * Stores string settings as values under a per-application subkey of HKEY_CURRENT_USER,
 * Software\Dralavia followed by the name given to the constructor. It also manages a value with
 * that same name in the current user's Run key, which controls launching at startup. Each method
 * opens its key, does its work and closes it again. Reads fall back to defaults when the key is
 * missing, while SetValue creates the subkey on demand.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using Newtonsoft.Json;
using TorriNo.Utils.Storages;

namespace BeltaZo
{
    public class RegistryStorager : IStorager
    {
        private readonly string Space;
        private readonly string appName;

        public RegistryStorager(string name)
        {
            this.appName = name;
            Space = @"Software\Dralavia\" + name;
        }


        public void CreateUserRegistrySpace()
        {
            RegistryKey dralaviaSpace = Registry.CurrentUser.CreateSubKey(Space);
            dralaviaSpace.Close();
        }

        public string GetValue(string name, string defaultValue)
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space);
            if (space != null)
            {
                // RegistryKey.GetValue returns defaultValue when the name is absent, and whatever
                // value is stored is turned into text by ToString.
                var value = space.GetValue(name, defaultValue).ToString();
                space.Close();
                return value;
            }

            return defaultValue;
        }

        public void SetValue(string name, string value)
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space, true);
            if (space != null)
            {
                space.SetValue(name, value, RegistryValueKind.String);
                space.Close();
            }
            else
            {
                // When the subkey is missing, it is created first and the value written into it.
                CreateUserRegistrySpace();
                // The retry reopens the subkey for writing, which succeeds once
                // CreateUserRegistrySpace has made it.
                SetValue(name, value);
            }
        }

        internal bool SetOnStartup(bool on, string path)
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            if (space != null)
            {
                if (on)
                {
                    space.SetValue(appName, path, RegistryValueKind.String);
                }
                else
                {
                    // Passing false means removing a value that isn't there raises no error.
                    space.DeleteValue(appName, false);
                }
                space.Close();
                return true;
            }

            // False tells the caller the Run key couldn't be opened, so nothing was written or
            // removed.
            return false;
        }

        internal bool GetOnStartup()
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            if (space != null)
            {
                var value = (string)space.GetValue(appName, "");
                space.Close();
                // Startup counts as enabled whenever a non-empty Run value exists, without
                // comparing the path it holds.
                return (value != "");
            }

            return false;
        }

        internal bool SpaceExists()
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space);
            // The key is opened only to test whether it exists and is closed right away.
            space?.Close();
            return (space != null);
        }

        internal void SetExePath(string path)
        {
            SetValue("ExeDir", path);
        }
    } // end RegistryStorager
}
