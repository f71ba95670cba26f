using System;
using System.Collections.Generic;
using System.Linq;
#if READYFOR
#else
using System.Reactive.Disposables;
#endif

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Common;
using MELSALIN.Model;

using AppCommon.Views;
using AppCommon.Util;
using ElnoRex.FS;


namespace ElnoRex.Views
{
    /// *<code>
    /// 為替の銘柄管理ページ
    /// </code>
    /// <seealso cref="AppCommon.Views.PageViewBase" />
    /// <seealso cref="System.IDisposable" />
    public partial class ExchangeSymbolPageView : PageViewBase, IDisposable
    {
        List<EditableRowData> dispList;
        EditableListVM editableListVM;
        const string fxAplText = "TORVATRA FXアプリ案内ボタン";
        const string fxKouzaText = "TORVATRA FX口座開設案内ボタン";



        System.IDisposable _d = null;
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            if (_d != null)
                _d.Dispose();
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="symbols">The symbols.</param>
        void OnLoaded(object sender, DisplaySymbol[] symbols)
        {
            if (dispList == null)
            {
                this.dispList = this.CreateDispList(symbols);
            }
            else
            {
                this.dispList = this.UpdateFXDispList(this.dispList);//FXボタンの再描画
            }
        }

        /// <summary>
        /// Converts the symbol to the name shown in the editable list.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        protected virtual string ToEditableListSymbolName(DisplaySymbol symbol) { return symbol.SymbolName; }

        /// <summary>
        /// Creates the disp list.
        /// </summary>
        /// <param name="symbols">The symbols.</param>
        /// <returns></returns>
        protected virtual List<EditableRowData> CreateDispList(DisplaySymbol[] symbols)
        {
            if (symbols == null || symbols.Length == 0) return null;
            var ret = new List<EditableRowData>();
            symbols.ForEach(s =>
            {
                ret.Add(new EditableRowData(ret, s.IsDisplay) { Symbol = s.Symbol, SymbolName = this.ToEditableListSymbolName(s) });
            });
            ret = UpdateFXDispList(ret);//FXボタンの再描画
            return ret;
        }

        /// <summary>
        /// Called when [edit closing].
        /// </summary>
        /// <param name="items">The items.</param>
        protected void OnEditClosing(List<EditableRowData> items)
        {
            dispList = items;

            var vm = this.BindingContext as ExchangeSymbolListVM;
            if (vm == null) return;
            this.SetMeigaraListAndFxFlg();
            vm.DisplaySymbols = items.Select(x => new DisplaySymbol(x.Symbol, x.SymbolName, x.VisibleSub.Value)).ToArray();
            vm.OnSettingClose();
        }

        /// <summary>
        /// FXの編集ボタンを更新する
        /// </summary>
        /// <param name="ret"></param>
        /// <returns></returns>
        private List<EditableRowData> UpdateFXDispList(List<EditableRowData> ret)
        {
            var vm = this.BindingContext as ExchangeSymbolListVM;
            if (vm != null)
            {
                //FXアプリ案内ボタン、FX口座開設案内ボタンの表示フラグを取得
                var isFxBtnDisp = true;
                var buttonText = GetBtnText();
                var btn = vm.DisplaySymbols.Where(x => x.Symbol == buttonText);
                if (btn.FirstOrDefault() != null)
                {
                    isFxBtnDisp = btn.FirstOrDefault().IsDisplay;
                }
                SetBtnDispFlg(isFxBtnDisp);
                
                if (ret.Where(x => x.Symbol == fxAplText && x.SymbolName == fxAplText).Count() == 1)
                {
                    ret.Remove(ret.Where(x => x.Symbol == fxAplText && x.SymbolName == fxAplText).FirstOrDefault());
                }
                else if (ret.Where(x => x.Symbol == fxKouzaText && x.SymbolName == fxKouzaText).Count() == 1)
                {
                    ret.Remove(ret.Where(x => x.Symbol == fxKouzaText && x.SymbolName == fxKouzaText).FirstOrDefault());
                }

                if (vm.StatusVM.FxStatus.Value != "0")
                {
                    ret.Add(new EditableRowData(ret, isFxBtnDisp)
                    {
                        Symbol = buttonText,
                        SymbolName = buttonText
                    });
                }
            }
            return ret;
        }

        /// <summary>
        /// ボタンテキストを取得
        /// </summary>
        /// <returns></returns>
        private string GetBtnText()
        {
            var showFxButtonFillString = string.Empty;

            var vm = this.BindingContext as ExchangeSymbolListVM;
            if (vm != null)
            {
                //状態に合した実際のシンボルフィル文字列をきめる。
                if (vm.StatusVM.FxStatus.Value == "1")
                {
                    showFxButtonFillString = fxAplText;
                }
                else if (vm.StatusVM.FxStatus.Value == "2")
                {
                    showFxButtonFillString = fxKouzaText;
                }
            }
            return showFxButtonFillString;
        }

        /// <summary>
        /// ボタンの表示フラグの値をセットする
        /// </summary>
        /// <param name="isDisplay">表示フラグ</param>
        private void SetBtnDispFlg(bool isDisplay)
        {
            var exchangeViewModel = this.BindingContext as ExchangeSymbolListVM;
            if (exchangeViewModel != null)
            {
                if (exchangeViewModel.StatusVM.FxStatus.Value == "0")
                {
                    exchangeViewModel.FxAccountOpeningBtnDispFlg.Value = false;
                    exchangeViewModel.FxAppDownloadInductionBtnDispFlg.Value = false;
                }
                else if (exchangeViewModel.StatusVM.FxStatus.Value == "1")
                {
                    exchangeViewModel.FxAccountOpeningBtnDispFlg.Value = false;
                    exchangeViewModel.FxAppDownloadInductionBtnDispFlg.Value = isDisplay;
                }
                else if (exchangeViewModel.StatusVM.FxStatus.Value == "2")
                {
                    exchangeViewModel.FxAccountOpeningBtnDispFlg.Value = isDisplay;
                    exchangeViewModel.FxAppDownloadInductionBtnDispFlg.Value = false;
                }
            }
        }

        /// <summary>
        /// 銘柄一覧とFXボタンフラグを設定する
        /// </summary>
        private void SetMeigaraListAndFxFlg()
        {
            var vm = this.BindingContext as ExchangeSymbolListVM;
            if (vm != null)
            {
                //FXアプリ案内ボタン、FX口座開設案内ボタンの表示フラグを取得
                bool isFxBtnDisp = true;
                var buttonText = this.GetBtnText();
                var btn = vm.DisplaySymbols.Where(x => x.Symbol == buttonText);
                if (btn.FirstOrDefault() != null)
                {
                    isFxBtnDisp = btn.FirstOrDefault().IsDisplay;
                }
                SetBtnDispFlg(isFxBtnDisp);
            }
        }

        /// <summary>
        /// FX口座開設案内ボタン押下のイベント
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="e" /> instance containing the event data.</param>
        private void FxAccountOpeningBtn_Clicked(object sender, EventArgs e)
        {
            string url = string.Empty;
            var viewModel = this.BindingContext as ExchangeSymbolListVM;
            if (viewModel == null) return;
            viewModel.ResultObj.OnKVPairChanged -= FxAccountOpeningBtn_ResultObj_OnKVPairChanged;
            viewModel.ResultObj.OnKVPairChanged += FxAccountOpeningBtn_ResultObj_OnKVPairChanged;
            viewModel.Reload();
        }

        /// <summary>
        /// RESTで現在日時を取得の処理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Tuple" /> instance containing the event data.</param>
        void FxAccountOpeningBtn_ResultObj_OnKVPairChanged(object sender, System.Tuple<string, string> args)
        {
            var viewModel = this.BindingContext as ExchangeSymbolListVM;
            if (viewModel == null) return;
            if (args.Item1 != "ServerTime") return;

            //値が上がってきたらイベント解除
            viewModel.ResultObj.OnKVPairChanged -= FxAccountOpeningBtn_ResultObj_OnKVPairChanged;

            var text = "https://securities.example/register/pc/?TYPE=fx";

            //口座開設URLを開く
            navUtil.openURLByBrowser.Invoke(text);
        }

        /// <summary>
        /// FXアプリダウンロード案内ボタン押下のイベント
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="e" /> instance containing the event data.</param>
        private void FxAppDownloadInductionBtn_Clicked(object sender, EventArgs e)
        {
            string url = string.Empty;
            var viewModel = this.BindingContext as ExchangeSymbolListVM;
            if (viewModel == null) return;
            viewModel.ResultObj.OnKVPairChanged -= FxAppDownloadInductionBtn_ResultObj_OnKVPairChanged;
            viewModel.ResultObj.OnKVPairChanged += FxAppDownloadInductionBtn_ResultObj_OnKVPairChanged;
            viewModel.Reload();
        }

        /// <summary>
        /// RESTで現在日時を取得の処理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Tuple" /> instance containing the event data.</param>
        void FxAppDownloadInductionBtn_ResultObj_OnKVPairChanged(object sender, System.Tuple<string, string> args)
        {
            var viewModel = this.BindingContext as ExchangeSymbolListVM;
            if (viewModel == null) return;
            if (args.Item1 != "ServerTime") return;

            //値が上がってきたらイベント解除
            viewModel.ResultObj.OnKVPairChanged -= FxAppDownloadInductionBtn_ResultObj_OnKVPairChanged;

            string url = "";
            if (Device.RuntimePlatform == Device.iOS)
            {
                url = "https://apps.apple.com/jp/app/example-fx-app/id0000000000";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                url = "https://play.google.com/store/apps/details?id=com.example.fxapp";
            }
            navUtil.openURLByBrowser.Invoke(url);
        }

    }
}
