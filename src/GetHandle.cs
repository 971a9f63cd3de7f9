using System.Drawing;
using System.Windows.Forms;
using HookInput.Mouse;
using RENRILIO.Webtop;

/// <summary>
/// Mouse hook callback used while waiting for the drop: any left or right button release removes
/// the hook and ends the message loop started in getTargetPath.
/// </summary>
class GetHandle : IMouse
{

    public MouseInput.CallbackReturn MouseCallback(WindowsHookHelper.MouseMessages message, Point pt)
    {
        switch (message)
        {
            case WindowsHookHelper.MouseMessages.WM_LBUTTONDBLCLK:
                DnDLogger.getLogger().info("Mouse event LEFT DOUBLE CLICK");
                break;
            case WindowsHookHelper.MouseMessages.WM_LBUTTONDOWN:
                DnDLogger.getLogger().info("Mouse event LEFT DOWN");
                break;
            case WindowsHookHelper.MouseMessages.WM_LBUTTONUP:
                DnDLogger.getLogger().info("Mouse event LEFT UP");
                
                // The hook is removed before ExitThread so no further events reach this callback
                // once getTargetPath resumes.
                WdkFileInfo.mouseInputHook.setHook(false);
                Application.ExitThread();
                break;
            case WindowsHookHelper.MouseMessages.WM_MBUTTONDBLCLK:
                DnDLogger.getLogger().info("Mouse event CENTER DOUBLE CLICK");

                break;
            case WindowsHookHelper.MouseMessages.WM_MBUTTONDOWN:
                DnDLogger.getLogger().info("Mouse event CENTER DOWN");
                break;
            case WindowsHookHelper.MouseMessages.WM_MBUTTONUP:
                DnDLogger.getLogger().info("Mouse event CENTER UP");
                break;
            case WindowsHookHelper.MouseMessages.WM_MOUSEMOVE:
                DnDLogger.getLogger().info("Mouse event Move");
                break;
            case WindowsHookHelper.MouseMessages.WM_MOUSEWHEEL:
                DnDLogger.getLogger().info("Mouse event WHEEL");
                break;
            case WindowsHookHelper.MouseMessages.WM_RBUTTONDBLCLK:
                DnDLogger.getLogger().info("Mouse event RIGHT DOUBLE CLICK");
                break;
            case WindowsHookHelper.MouseMessages.WM_RBUTTONDOWN:
                DnDLogger.getLogger().info("Mouse event RIGHT DOWN");

                break;
            case WindowsHookHelper.MouseMessages.WM_RBUTTONUP:
                DnDLogger.getLogger().info("Mouse event RIGHT UP");
                 WdkFileInfo.mouseInputHook.setHook(false);
                 Application.ExitThread();
                break;
            default:
                break;
        }

        // CONTINUE is returned for every event, so the mouse input still reaches the other
        // windows.
        return MouseInput.CallbackReturn.CONTINUE;
    }

}
