using System;
using Microsoft.Win32;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace BeltaZo
{
    public class RegistrySpace
    {
        /// <summary>
        /// Every settings method opens this subkey under HKEY_CURRENT_USER, so settings are per
        /// Windows user.
        /// </summary>
        private static string Space = @"Software\Dralavia\BeltaZo";


        public static void CreateUserRegistrySpace()
        {
            RegistryKey dralaviaSpace = Registry.CurrentUser.CreateSubKey(Space);
        }

        public static string GetValue(string name, string defaultValue)
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space);
            if (space != null)
            {
                // A stored value of any registry kind is returned as its ToString form.
                var value = space.GetValue(name, defaultValue).ToString();
                space.Close();
                return value;
            }

            return defaultValue;
        }

        public static void SetValue(string name, string value)
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space, true);
            if (space != null)
            {
                space.SetValue(name, value, RegistryValueKind.String);
                space.Close();
            }
            else
            {
                // When the subkey is missing, this call only creates it; the value passed in is
                // not written until a later call.
                CreateUserRegistrySpace();
            }
        }

        internal static bool SetOnStartup(bool on, string path)
        {
            // Startup entries live under the per-user Run key, so only the current user's logon
            // launches the program.
            RegistryKey space = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            if (space != null)
            {
                if (on)
                {
                    space.SetValue("BeltaZo", path, RegistryValueKind.String);
                }
                else
                {
                    // Passing false means no exception is thrown when there is no startup entry to
                    // delete.
                    space.DeleteValue("BeltaZo", false);
                }
                space.Close();
                return true;
            }

            return false;
        }

        internal static bool GetOnStartup()
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            if (space != null)
            {
                var value = (string)space.GetValue("BeltaZo", "");
                space.Close();
                // An empty stored path counts the same as no entry.
                return (value != "");
            }

            return false;
        }

        internal static bool SpaceExists()
        {
            RegistryKey space = Registry.CurrentUser.OpenSubKey(Space);
            return (space != null);
        }

        internal static void SetExePath(string path)
        {
            RegistrySpace.SetValue("ExeDir", path);
        }
    } // end RegistrySpace
}
