/*
 * Contract for a tabbed view. Tabs are supplied as info paired with lazily built view arrays, and
 * one is activated by index.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Lazy = System.Lazy<Xamarin.Forms.View[]>;
using System.Threading.Tasks;
using MELSALIN.Model;

namespace AppCommon
{
    public interface IHasTab
    {
        bool UseMore { get; }

        // 延長點所在的 Tab
        string LastActiveTabKey { get; }

        void SetTabs(Tuple<TabInfo , Lazy>[] tabs);

        Task InitialSetTabCompl { get; }

        void ActivateTab(int ind , string[] navStrs = null);
    }

}
