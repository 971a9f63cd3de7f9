using System;
using NLog;

namespace RENRILIO.Webtop
{
    /// <summary>
    /// The one logger shared by the drag and drop calls; NLog.config says where the lines go.
    /// </summary>
    public class DnDLogger
    {
        private static readonly DnDLogger instance = new DnDLogger();

        private readonly Logger logger = LogManager.GetLogger("WdkFileInfo");

        public static DnDLogger getLogger()
        {
            return instance;
        }

        public void info(String message)
        {
            logger.Info(message);
        }

        public void error(String message, Exception e)
        {
            logger.Error(e, message);
        }
    }
}
