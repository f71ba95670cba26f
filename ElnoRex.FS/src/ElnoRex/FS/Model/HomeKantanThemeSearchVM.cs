/*
 * Shows a chosen theme's search results as a popup. The constructor builds one theme-kind result
 * view model tied to this instance and keeps the view callback. toResult puts the theme on the
 * result's subject and then asks the view to show that result as a popup. Deactivation is passed
 * to the result view model.
 */
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace ElnoRex.FS.Model
{
    [Serializable]
    public class HomeKantanThemeSearchVM : SymbolSearchThemeVM
    {
        public override void OnDeactivate()
        {
            _resultVM.OnDeactivate();
        }

        public void ToResult(ThemeObj theme)
        {
            toResult(theme);
        }
        public KantanSearchResultVM ResultVM
        {
            get
            {
                return _resultVM;
            }
        }
        internal FSharpFunc<ViewMessage, Unit> vMsgF;
        internal KantanSearchResultVM _resultVM;

        public HomeKantanThemeSearchVM(FSharpFunc<ViewMessage, Unit> vMsgF) : base(new App.OrderFlow.HomeKantanHandlers.NavigateToDetail())
        {
            this.vMsgF = vMsgF;
            this._resultVM = new KantanSearchResultVM(KantanResultType.Theme, this);
        }
        internal void toResult(ThemeObj theme)
        {
            // The theme is stored before the popup message is sent, so the popup opens on the
            // chosen theme.
            _resultVM.ThemeSub.Value = theme;
            vMsgF.Invoke(ViewMessage.NewVMShowAsPopup(_resultVM));
        }
    }
}
