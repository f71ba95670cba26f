/*
 * Code-behind for the index page: it builds a display list from the view model's symbols and, on a
 * button press, reloads data and opens a browser URL once a server time arrives.
 * OnBindingContextChanged hooks the view model's OnLoaded event, which fills dispList from the
 * loaded symbols. Button_Clicked attaches the key/value change handler and then calls Reload. The
 * handler detaches itself after the first ServerTime change. Dispose detaches it if no ServerTime
 * ever arrived.
 */
using AppCommon.Views;
using System;
using System.Collections.Generic;


using Xamarin.Forms;
using ElnoRex.Converters;
using AppCommon.Converters;
using AppCommon.Controls;
using AppCommon.Util;
using MELSALIN.Model;
using System.Runtime.CompilerServices;
using AppCommon;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;



namespace ElnoRex.Views
{
    /// <summary>
    /// IndexPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class IndexPageView : IndexPageViewBase
    {
        public IndexPageView()
        {
            InitializeComponent();
        }

        //引数ありのコンストラクター
        public IndexPageView(string title) : base(title)
        {
            InitializeComponent();
        }


        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as IndexSymbolListVM;
            if (vm == null)
                return;

            vm.OnLoaded += (o, symbols) =>
            {
                // dispList is filled only on the first load; later OnLoaded events leave the
                // existing rows untouched. Each row receives the shared list and its symbol's
                // IsDisplay flag.
                if (dispList == null)
                {
                    dispList = new List<EditableRowData>();
                    symbols.ForEach(s => dispList.Add(new EditableRowData(dispList, s.IsDisplay) { Symbol = s.Symbol, SymbolName = s.SymbolName }));
                }
            };
        }

        void Button_Clicked(Object sender, EventArgs e)
        {
            var vm = BindingContext as IndexSymbolListVM;
            if (vm == null)
                return;

            // Removing before adding keeps at most one subscription, however many times the button
            // is clicked.
            vm.ResultObj.OnKVPairChanged -= ResultObj_OnKVPairChanged;
            vm.ResultObj.OnKVPairChanged += ResultObj_OnKVPairChanged;
            vm.Reload();
        }

        void ResultObj_OnKVPairChanged(object sender, Tuple<string, string> args)
        {
            var vm = BindingContext as IndexSymbolListVM;
            if (vm == null)
                return;

            // Other keys are ignored, and the handler stays attached until ServerTime appears.
            if (args.Item1 != "ServerTime")
                return;

            // Detaching first means later ServerTime updates do not open the browser again.
            vm.ResultObj.OnKVPairChanged -= ResultObj_OnKVPairChanged;
            // ここから海外株価指標ページへ遷移させる
            var serverTime = vm.ResultObj.KV["ServerTime"];

            // serverTime must hold at least eight characters, or Substring throws
            // ArgumentOutOfRangeException.
            navUtil.openURLByBrowser.Invoke(AppUtil.GetKaigaiShihyouUrl(serverTime.Substring(0, 8)));
        }

        public void Dispose()
        {
            var vm = BindingContext as IndexSymbolListVM;
            if (vm == null)
                return;

            vm.ResultObj.OnKVPairChanged -= ResultObj_OnKVPairChanged;
        }
    }
}
