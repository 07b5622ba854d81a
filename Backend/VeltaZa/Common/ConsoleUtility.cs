/*
 * Hides or shows the process's console window by finding the top-level window whose title equals
 * Console.Title and passing its handle to Win32 ShowWindow.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaZa.Common
{
    public class ConsoleUtility
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Set by the first HideConsole call, even off Windows; ShowConsole never clears it, so
        /// later HideConsole calls return without hiding.
        /// </summary>
        private static bool _hasHidden = false;

        public static void HideConsole()
        {
            if (_hasHidden)
            {
                return;
            }

            _hasHidden = true;
            if (!OperatingSystem.IsWindows()) return; // no console window to hide (user32 is Windows only)

            // A null class name matches on title alone; with no matching window the handle is zero
            // and nothing changes.
            var hwnd = FindWindow(null, Console.Title);
            if (hwnd != IntPtr.Zero)
            {
                //0:SW_HIDE    5:SW_SHOW
                ShowWindow(hwnd, 0);
            }
        }

        public static void ShowConsole()
        {
            var hwnd = FindWindow(null, Console.Title);
            if (hwnd != IntPtr.Zero)
            {
                //0:SW_HIDE    5:SW_SHOW
                ShowWindow(hwnd, 1);
            }
        }
    }
}
