/*
 * Reports whether the foreground window covers a whole screen by comparing its window rectangle
 * with the screen bounds.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TorriNo.Utils
{
    public static class ScreenUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Rect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(HandleRef hWnd, [In, Out] ref Rect rect);

        [DllImport("user32.dll")]
        static extern System.IntPtr GetForegroundWindow();

        public static bool IsForegroundFullScreen(Screen screen = null)
        {
            if (screen == null)
                screen = Screen.PrimaryScreen;
            Rect rect = new Rect();
            GetWindowRect(new HandleRef(null, GetForegroundWindow()), ref rect);
            // edge case: rounding
            const int rectangleSizeTolerance = 2;
            // The rectangle grows 2 pixels on each side, so a window from 0,0 to 1920,1080 becomes
            // (-2,-2) with size 1924×1084 and contains bounds 0,0,1920,1080. If GetWindowRect
            // fails, the zeroed rect gives a 4×4 box and the result is false.
            return new System.Drawing.Rectangle(rect.left - rectangleSizeTolerance, rect.top - rectangleSizeTolerance, rect.right - rect.left + (rectangleSizeTolerance * 2), rect.bottom - rect.top + (rectangleSizeTolerance * 2)).Contains(screen.Bounds);
        }
    }
}
