using System.Windows.Input;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class ChartOrderVM : Core.ViewModelBase, System.IDisposable
    {
        internal Order2WayVM _o2WayVM;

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

        /// <summary>
        /// Restarts both child screens' requests together so the order panel and the chart reload
        /// for the same moment rather than one lagging the other.
        /// </summary>
        internal void restartReq()
        {
            _o2WayVM.RefreshCmd.Execute(null);
            _chartVM.RefreshCmd.Execute(null);
        }

        /// <summary>
        /// Activation and deactivation are forwarded to both children in the same order, so each
        /// child's lifetime follows this screen's.
        /// </summary>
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
