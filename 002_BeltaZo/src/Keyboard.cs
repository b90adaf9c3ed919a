/*
 * Reads the Win32 keyboard state through user32 GetKeyboardState and reports whether any key
 * outside a given set is held down. The public method allocates the 256-byte buffer and the
 * private wrapper checks it before the native call. A failed call is raised as a Win32Exception
 * carrying the last error code.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace BeltaZo
{
    class Keyboard
    {
        [DllImport("user32.dll", EntryPoint = "GetKeyboardState", SetLastError = true)]
        private static extern bool NativeGetKeyboardState([Out] byte[] keyStates);

        private static bool GetKeyboardState(byte[] keyStates)
        {
            if (keyStates == null)
            {
                throw new ArgumentNullException("keyState");
            }

            if (keyStates.Length != 256)
            {
                throw new ArgumentException("The buffer must be 256 bytes long.", "keyState");
            }

            return NativeGetKeyboardState(keyStates);
        }

        /// <summary>
        /// Retrieves the status of all of the virtual keys.
        /// </summary>
        /// <returns>The status of the buffer.</returns>
        public static byte[] GetKeyboardState()
        {
            var keystates = new byte[256];
            if (!GetKeyboardState(keystates))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return keystates;
        }

        internal static bool AnyKeyPressedExceptThis(byte[] keys)
        {
            var keyboardState = GetKeyboardState();
            foreach (byte key in keys)
            {
                // Zeroing each excluded entry makes it read as released; since keys are bytes,
                // every index fits the 256-entry buffer.
                keyboardState[key] = 0;
            }
            // Codes 0 to 7 are skipped, and a key counts as down when its high bit 0x80 is set: a
            // state of 0x81 counts, 0x01 does not.
            return keyboardState.Skip(8).Any(state => (state & 0x80) != 0);
        }
    }
}
