/*
 * Holds the app-wide Autofac container; the property stays null until assigned.
 */
using Autofac;

namespace RenleVio.Container
{
    public static class AppContainer
    {
        public static IContainer Container { get; set; }
    }
}
