/*
 * Two ways a new order is presented; OpenApp is the default value.
 */
namespace RenleVio.Data
{
    public enum NewOrderNotificationType
    {
        OpenApp,
        StandardNotification
    }
}
