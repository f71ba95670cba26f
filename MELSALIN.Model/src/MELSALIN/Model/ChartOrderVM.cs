/*
 * Combines a 2-way order panel and a full-layout chart for one ticket into one screen. Activation,
 * deactivation and restartReq each forward to both children in the same order, panel first, then
 * chart. The chart gets its own SymbolInfoExVM and a fresh Subject(false) for its 2-way flag. The
 * constructor attaches a handler that passes the panel's exchange changes to that SymbolInfoExVM.
 */
using System.Windows.Input;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class ChartOrderVM : Core.ViewModelBase, System.IDisposable
    {
        internal Order2WayVM _o2WayVM;

        /// <summary>
        /// The 2-way order panel of ticket (hensaiOpt: the account and term a repayment is
        /// preset to) over a full chart of the same symbol; an exchange picked on the panel is
        /// shown on the chart's header too. The tracker call is made only for a logged-in account.
        /// </summary>
        public ChartOrderVM(Commodity cmdy, Ticket ticket, Microsoft.FSharp.Core.FSharpOption<System.Tuple<AccountType, MarginTerm>> hensaiOpt)
        {
            // hensaiOpt is wrapped in Some, so the panel receives Some(None) when hensaiOpt is
            // null and Some(Some(account, term)) when a preset is given.
            _o2WayVM = new Order2WayVM(cmdy, ticket, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<System.Tuple<AccountType, MarginTerm>>>.Some(hensaiOpt));
            SymbolInfoExVM chSInfoVM = new SymbolInfoExVM(false, ChartUtil.sInfoLType(ChartUtil.ChartLayout.CLFull, ticket.securityType));
            // The chart gets a new FSharpRef of its own instead of a ref shared with other
            // screens.
            _chartVM = new ChartVM(new Microsoft.FSharp.Core.FSharpRef<Ticket>(ticket), ChartUtil.ChartLayout.CLFull, chSInfoVM, new MELSALIN.Common.CommonUtil.Subject<bool>(false), null, true, null);
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable<System.Tuple<string, ExchangeCode>>(_o2WayVM.SInfoVM.ExChanged, new Trading.Orders.MiscViewHandlers.SetSymbolExDirect(chSInfoVM));
            _refreshCmd = Core.VmUtil.toEverCmd(new Trading.Orders.MiscViewHandlers.RestartChartOrder { viewModel = this });
            _AppsFlyerVM = new AppsFlyerVM();
            CommonServices.ILoginMgr loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            // Evaluated once here from the user current at construction.
            _canUse = new Microsoft.FSharp.Core.FSharpRef<bool>(loginMgr.CurrentUser is User.AccUser);
        }

        public override void OnActivate()
        {
            activate();
        }

        public override void OnDeactivate()
        {
            deactivate();
        }
        internal ChartVM _chartVM;

        internal ICommand _refreshCmd;

        public ICommand RefreshCmd { get => _refreshCmd; }

        internal AppsFlyerVM _AppsFlyerVM;

        public Order2WayVM O2WayVM { get => _o2WayVM; }

        public ChartVM ChartVM { get => _chartVM; }

        public AppsFlyerVM AppsFlyerVM { get => _AppsFlyerVM; }

        internal Microsoft.FSharp.Core.FSharpRef<bool> _canUse;

        public bool CanUse => _canUse.contents;

        internal void restartReq()
        {
            // Passes null as the command parameter; each child refreshes through its own
            // RefreshCmd.
            _o2WayVM.RefreshCmd.Execute(null);
            _chartVM.RefreshCmd.Execute(null);
        }

        internal void activate()
        {
            _o2WayVM.OnActivate();
            _chartVM.OnActivate();
        }

        internal void deactivate()
        {
            _o2WayVM.OnDeactivate();
            _chartVM.OnDeactivate();
        }

        void System.IDisposable.Dispose()
        {

        }
    }
}
