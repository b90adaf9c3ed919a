using System;

namespace TorriNo.Utils
{
    /// <summary>
    /// Modifier flags with the values that RegisterHotKey takes and WM_HOTKEY reports.
    /// </summary>
    [Flags]
    public enum ModifierKeys : uint
    {
        None = 0x0,
        Alt = 0x1,
        Control = 0x2,
        Shift = 0x4,
        Windows = 0x8
    }
}
