/*
 * Logging contract in which each entry carries a tag and a message.
 */
namespace RenleVio.Diagnostic
{
    public interface ILogger
    {
        void Log(string tag, string message);
    }
}
