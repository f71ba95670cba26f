/*
 * A market-tab view model for FX rate rows that also tracks the FX transfer status and two FX
 * button visibility flags. The constructor passes the base the "ExchangeSymbolList" key and a
 * chart-navigation handler. It also subscribes a reload handler to the login manager's
 * current-user stream. OnActivate activates the base first and then the status view model, which
 * sends a new status request. The subscription handle is kept so that Dispose can release it.
 */
using System;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System.Windows;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;
using static MELSALIN.Model.JsonParseUtil;


namespace ElnoRex.FS {
    [Serializable]
    public class ExchangeSymbolListVM : GeneralSymbolListVMBase, IDisposable {
        internal SecurityTransferStatusVM _statusVM;
        internal Subject<bool> _fxAccountOpeningBtnDispFlg;
        internal Subject<bool> _fxAppDownloadInductionBtnDispFlg;
        /// <summary>
        /// The handle returned by subscribing to CurrentUserOb. Dispose is the only place it is
        /// released.
        /// </summary>
        internal IDisposable disposable;

        /// <summary>
        /// The FX rates of the market tab (ExchangeSymbolList, every field); a tapped row opens its
        /// chart. Its FX transfer status is asked again whenever the user changes; both FX buttons
        /// start hidden.
        /// </summary>
        public ExchangeSymbolListVM()
            : base("ExchangeSymbolList", new App.OrderFlow.SymbolListFunctions.NavToChartHandler(), false, "", "", false) {
            this._statusVM = new SecurityTransferStatusVM();
            this._fxAccountOpeningBtnDispFlg = new Subject<bool>(false);
            this._fxAppDownloadInductionBtnDispFlg = new Subject<bool>(false);
            this.disposable = Microsoft.FSharp.Control.ObservableModule.Subscribe(new App.OrderFlow.SymbolListFunctions.ReloadStatusHandler { @this = this }, MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUserOb);
        }


        public override void OnActivate() {
            // Base activation runs before the status request, so the rate list starts loading
            // before the status view model issues its own request.
            base.OnActivate();
            this._statusVM.OnActivate();
            return;
        }

        public SecurityTransferStatusVM StatusVM => _statusVM;

        public Subject<bool> FxAccountOpeningBtnDispFlg => _fxAccountOpeningBtnDispFlg;

        public Subject<bool> FxAppDownloadInductionBtnDispFlg => _fxAppDownloadInductionBtnDispFlg;

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IDisposable reference, not on an ExchangeSymbolListVM variable.
        /// </summary>
        void IDisposable.Dispose() {
            this.disposable.Dispose();
            return;
        }

    }


}
