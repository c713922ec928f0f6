/*
 * Carries a menu selection and a web-view reload flag; both properties are set only in
 * constructors, so the parameterless form yields a null Item and false.
 */
using System;
using RenleVio.Domain.Models;

namespace RenleVio.Presentation.Menu
{
    public class MenuItemSelectedEventArgs : EventArgs
    {
        public MenuItemSelectedEventArgs()
        {
        }

        public MenuItemSelectedEventArgs(MenuItem item)
        {
            Item = item;
        }

        public MenuItemSelectedEventArgs(bool needReloadWebView, MenuItem item = null)
        {
            NeedReloadWebView = needReloadWebView;
            Item = item;
        }

        public MenuItem Item { get; }

        public bool NeedReloadWebView { get; }
    }
}
