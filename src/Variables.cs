using System;

namespace RENRILIO.Webtop
{
    /// <summary>
    /// The drop target that getTargetPath found, as it is returned to Native.
    /// </summary>
    public static class Variables
    {
        public static String ProcessType;
        public static String DropTargetPath;
        public static String WindowHandle;
    }
}
