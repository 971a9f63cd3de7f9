using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace HookInput.Mouse
{
    public interface IMouse
    {
        MouseInput.CallbackReturn MouseCallback(WindowsHookHelper.MouseMessages message, Point pt);
    }

    /// <summary>
    /// A low-level mouse hook that hands every mouse message, with the pointer's position, to an
    /// IMouse, and passes the event on when it answers CONTINUE.
    /// </summary>
    public class MouseInput
    {
        public enum CallbackReturn
        {
            CONTINUE
        }

        private readonly IMouse mouse;
        // Kept in a field so the delegate handed to user32 is not collected while the hook is set.
        private readonly WindowsHookHelper.LowLevelMouseProc proc;
        private IntPtr hookId;

        public MouseInput(IMouse mouse)
        {
            this.mouse = mouse;
            proc = hookCallback;
        }

        public void setHook(bool on)
        {
            if (on)
            {
                hookId = WindowsHookHelper.SetWindowsHookEx(WindowsHookHelper.WH_MOUSE_LL, proc, Marshal.GetHINSTANCE(typeof(MouseInput).Module), 0);
            }
            else
            {
                WindowsHookHelper.UnhookWindowsHookEx(hookId);
            }
        }

        private IntPtr hookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // lParam points to an MSLLHOOKSTRUCT, whose first member is the pointer's POINT.
            if (nCode >= 0 && mouse.MouseCallback((WindowsHookHelper.MouseMessages)(int)wParam, new Point(Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4))) != CallbackReturn.CONTINUE)
            {
                return new IntPtr(1);
            }

            return WindowsHookHelper.CallNextHookEx(hookId, nCode, wParam, lParam);
        }
    }

    public static class WindowsHookHelper
    {
        public const int WH_MOUSE_LL = 14;

        public enum MouseMessages
        {
            WM_MOUSEMOVE = 0x0200,
            WM_LBUTTONDOWN = 0x0201,
            WM_LBUTTONUP = 0x0202,
            WM_LBUTTONDBLCLK = 0x0203,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            WM_RBUTTONDBLCLK = 0x0206,
            WM_MBUTTONDOWN = 0x0207,
            WM_MBUTTONUP = 0x0208,
            WM_MBUTTONDBLCLK = 0x0209,
            WM_MOUSEWHEEL = 0x020A
        }

        public delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
    }
}
