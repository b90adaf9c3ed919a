/*
 * Detects a double tap of Shift, Ctrl or Alt by polling the keyboard state on a BackgroundWorker
 * every 10 ms. specialHotkeyWorker_DoWork waits for the chosen key alone to be pressed, released,
 * pressed again within 500 ms and released, then reports progress, which
 * specialHotkeyWorker_ProgressChanged turns into KeyPressed. MojeKlavesa and JinaKlavesa, built on
 * GetKeyboardState snapshots, tell whether only the chosen key or some other key is down, and any
 * other key cancels the attempt.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace TorriNo.Utils
{
    public class SpecialHotKey
    {
        public event EventHandler<KeyDefinition> KeyPressed;
        private bool logging;
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool GetKeyboardState([Out] byte[] keyStates);

        /// <summary>
        /// RegisterHotKey sets this field, and the worker reads it on every poll.
        /// </summary>
        private Keys TwiceKey = Keys.Shift;

        public SpecialHotKey(bool logging = false)
        {
            this.logging = logging;
        }

        private byte[] GetKeyStates()
        {
            // GetKeyboardState fills one byte for each of the 256 virtual key codes, and the high
            // bit 0x80 means the key is down.
            byte[] keys = new byte[256];
            if (!GetKeyboardState(keys))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            return keys;
        }

        private bool AnyKeyPressedExceptThis(byte[] keys)
        {
            return AnyKeyPressedExceptThis(keys, GetKeyStates());
        }

        private bool AnyKeyPressedExceptThis(byte[] keys, byte[] keyStates)
        {
            if (keys == null)
                return false;
            var tmp = (byte[])keyStates.Clone();
            foreach (byte key in keys)
            {
                // The watched codes are zeroed in a copy, so the snapshot passed in stays intact
                // for the caller.
                tmp[key] = 0x0;
            }
            // The first 8 codes, which include the mouse buttons, are skipped so a held mouse
            // button does not count as another key.
            return tmp.Skip(8).Any(state => (state & 0x80) != 0);
        }

        private byte KeyPressedOnly(byte[] keys)
        {
            if (keys == null)
                return 0x0;
            var states = GetKeyStates();
            if (AnyKeyPressedExceptThis(keys, states))
                return 0x0;
            // The first pressed code in list order wins, and the lists go right, left, then
            // generic: holding left Shift sets LShiftKey and ShiftKey, and LShiftKey is returned.
            // Zero means none, since no key has code 0.
            foreach (byte key in keys)
            {
                if ((states[key] & 0x80) != 0)
                    return key;
            }
            return 0x0;
        }

        private readonly BackgroundWorker specialHotkeyWorker = new BackgroundWorker();
        public void RegisterHotKey(SpecialHotKeyType key)
        {
            switch (key)
            {
                case SpecialHotKeyType.SHIFTx2: TwiceKey = Keys.Shift; break;
                case SpecialHotKeyType.CTRLx2: TwiceKey = Keys.Control; break;
                case SpecialHotKeyType.ALTx2: TwiceKey = Keys.Alt; break;
            }
            specialHotkeyWorker.WorkerReportsProgress = true;
            specialHotkeyWorker.DoWork += specialHotkeyWorker_DoWork;
            specialHotkeyWorker.ProgressChanged += specialHotkeyWorker_ProgressChanged;
            // RunWorkerAsync throws if the worker is already running, so this can be called only
            // once per instance.
            specialHotkeyWorker.RunWorkerAsync();
        }

        private void specialHotkeyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                byte currentKey;

                if (logging) Logger.Log("znova");
                while (!MojeKlavesa(out currentKey) || JinaKlavesa)
                    Thread.Sleep(10);

                if (logging) Logger.Log("keypressed " + currentKey);
                // The side-specific code is kept so the second tap must use the same side; a left
                // Shift tap followed by a right Shift tap fails the check below.
                byte firstKey = currentKey;
                while (MojeKlavesa(out currentKey) && !JinaKlavesa)
                    Thread.Sleep(10);
                if (JinaKlavesa)
                    continue;

                // Timing starts when the first tap is released: the second press must come within
                // 500 ms, and its release within 1000 ms of this point.
                var started = DateTime.Now;

                if (logging) Logger.Log("dalsi klavesa? ");
                bool ok = true;
                while (!MojeKlavesa(out currentKey))
                {
                    Thread.Sleep(10);
                    if (JinaKlavesa || (DateTime.Now - started).TotalMilliseconds > 500)
                    {
                        ok = false;
                        break;
                    }
                }
                if (!ok)
                    continue;

                if (logging) Logger.Log("keypressed " + currentKey);
                // not second key
                if (currentKey != firstKey)
                    continue;

                // wait until key is depressed
                ok = true;
                while (true)
                {
                    if (JinaKlavesa)
                    {
                        ok = false;
                        break;
                    }

                    if (!MojeKlavesa(out currentKey))
                        break;
                    Thread.Sleep(10);
                }
                if (logging) Logger.Log("ok " + ok);
                if (ok && (DateTime.Now - started).TotalMilliseconds < 1000)
                {
                    specialHotkeyWorker.ReportProgress(1);
                }
            }
        }

        // this is always main thread because it this WinForms
        private void specialHotkeyWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (KeyPressed != null)
            {
                // Alt is the fallback, so Keys.Alt needs no case.
                var mod = ModifierKeys.Alt;
                switch (TwiceKey)
                {
                    case Keys.Shift: mod = ModifierKeys.Shift; break;
                    case Keys.Control: mod = ModifierKeys.Control; break;
                }
                // FormKeyToWpfKey maps Keys.Shift, Keys.Control and Keys.Alt to the left-hand WPF
                // keys, so a Shift double tap yields KeyDefinition(Shift, LeftShift).
                KeyPressed(sender, new KeyDefinition(mod, KeyDefinition.FormKeyToWpfKey(TwiceKey)));
            }
        }

        private bool MojeKlavesa(out byte pressedKey)
        {
            pressedKey = KeyPressedOnly(TwiceKeyToBytes);
            return pressedKey > 0;
        }

        private bool JinaKlavesa
        {
            get
            {
                var keys = TwiceKeyToBytes;
                if (keys == null)
                    return true;
                return AnyKeyPressedExceptThis(keys);
            }
        }

        private byte[] TwiceKeyToBytes
        {
            get
            {
                // If any other modifier is held, e.g. Ctrl while Shift is watched, this returns
                // null, which JinaKlavesa treats as another key being down and KeyPressedOnly
                // treats as no key.
                if ((Control.ModifierKeys & ~TwiceKey) != 0)
                {
                    // do not allow for these modifier combinations
                    return null;
                }

                byte[] keys = null;
                switch (TwiceKey)
                {
                    case Keys.Shift: keys = new[] { (byte)Keys.RShiftKey, (byte)Keys.LShiftKey, (byte)Keys.ShiftKey }; break;
                    case Keys.Control: keys = new[] { (byte)Keys.RControlKey, (byte)Keys.LControlKey, (byte)Keys.ControlKey }; break;
                    case Keys.Alt: keys = new[] { (byte)Keys.RMenu, (byte)Keys.LMenu, (byte)Keys.Menu }; break;
                }
                return keys;
            }
        }
    }
}
