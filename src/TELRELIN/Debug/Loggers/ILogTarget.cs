/*
 * Receives log messages at three severity levels: notice, warning and error.
 */
namespace TELRELIN.Debug.Loggers
{
    public interface ILogTarget
    {
        void Notice(string msg);

        void Warning(string msg);

        void Error(string msg);
    }
}
