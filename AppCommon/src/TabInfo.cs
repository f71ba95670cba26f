/*
 * Plain data holders for tab entries. TabInfo identifies a tab by keys, name and icon, and derives
 * the active icon by prefixing "active_" (so "home.png" becomes "active_home.png"); TabInfoEx
 * pairs a name and icon with an Action.
 */
using System;

using Xamarin.Forms;

namespace AppCommon
{
    public class TabInfo
    {
        public string TabKey { set; get; }

        public string VMKey { set; get; }

        public string Name { set; get; }
        public string IconPath { set; get; }
        public string ActiveIconPath { get { return "active_" + IconPath; } }

        public bool AvoidTaoOrderEdit { set; get; }

        public string OpenBrowserUrl { set; get; }
    }

    public class TabInfoEx
    {
        public string Name { set; get; }
        public string IconPath { set; get; }

        public Action Action { set; get; }
    }
}
