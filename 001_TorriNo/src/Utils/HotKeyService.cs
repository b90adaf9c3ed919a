/*
 * Registers system-wide hot keys with Win32 against a private window handle and raises KeyPressed
 * when one fires. Each KeyDefinition is stored in hotkeyRegistrations with the integer id that
 * Windows needs to unregister it. The inner Window receives WM_HOTKEY and rebuilds a
 * KeyDefinition, and the service re-raises it with itself as sender. Dispose unregisters the keys
 * before destroying the handle they were registered on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;

namespace TorriNo.Utils
{
    public sealed class HotKeyService : IDisposable
    {
        public HotKeyService()
        {
            window.KeyPressed += delegate(object sender, KeyDefinition args) { if (KeyPressed != null) KeyPressed(this, args); };
        }

        public void RegisterHotKey(KeyDefinition hotKey)
        {
            // An id is the largest one in use plus one, e.g. ids 1 and 3 give 4, so a freed id
            // below the maximum is not reused.
            var id = hotkeyRegistrations.Count == 0 ? 1 : hotkeyRegistrations.Values.Max() + 1;
            // WPF ModifierKeys flags (Alt 1, Control 2, Shift 4, Windows 8) match the Win32
            // modifier flags, so the cast passes them unchanged. An unsupported key makes
            // WpfKeyToFormKey throw before anything is registered.
            if (!RegisterHotKey(window.Handle, id, (uint)hotKey.ModifierKeys, (uint)KeyDefinition.WpfKeyToFormKey(hotKey.Key)))
                throw new InvalidOperationException("Couldn’t register the hot key.");
            hotkeyRegistrations.Add(hotKey, id);
        }

        public void UnRegisterHotKey(KeyDefinition hotKey)
        {
            // The dictionary entry is removed before the Win32 call, so it is gone even if
            // unregistering then fails.
            var id = hotkeyRegistrations[hotKey];
            hotkeyRegistrations.Remove(hotKey);
            if (!UnregisterHotKey(window.Handle, id))
                throw new InvalidOperationException("Couldn’t register the hot key.");
        }

        public override string ToString()
        {
            var details = GetType().Name;
            details += " (" + string.Join(", ", hotkeyRegistrations.Select(p => p.Key)) + ")";
            return details;
        }

        public event EventHandler<KeyDefinition> KeyPressed;

        public void Dispose()
        {
            UnRegisterAllHotkeys();
            window.Dispose();
        }

        public void UnRegisterAllHotkeys()
        {
            // The keys are copied to a list because UnRegisterHotKey removes entries from the
            // dictionary being iterated.
            foreach (var hotkey in hotkeyRegistrations.Keys.ToList())
            {
                UnRegisterHotKey(hotkey);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, UInt32 fsModifiers, UInt32 vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        private Dictionary<KeyDefinition, int> hotkeyRegistrations = new Dictionary<KeyDefinition, int>();
        private readonly Window window = new Window();

        private class Window : NativeWindow, IDisposable
        {
            private static int WM_HOTKEY = 0x0312;

            public Window()
            {
                this.CreateHandle(new CreateParams());
            }

            protected override void WndProc(ref Message message)
            {
                base.WndProc(ref message);

                if (message.Msg == WM_HOTKEY)
                {
                    // In WM_HOTKEY the high word of lParam holds the virtual key code and the low
                    // word holds the modifier flags.
                    Keys key = (Keys)(((int)message.LParam >> 16) & 0xFFFF);
                    ModifierKeys modifier = (ModifierKeys)((int)message.LParam & 0xFFFF);

                    if (this.KeyPressed != null)
                        KeyPressed(this, new KeyDefinition(modifier, KeyDefinition.FormKeyToWpfKey(key)));
                }
            }

            public event EventHandler<KeyDefinition> KeyPressed;

            public void Dispose()
            {
                DestroyHandle();
            }
        }
    }

}
