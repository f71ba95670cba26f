/*
 * Code-behind for a replace-order panel: it gives the base class its symbol-info control and
 * recolors the title bar and accent resources by order side.
 */
using AppCommon;
using AppCommon.Util;
using AppCommon.Views;
namespace ElnoRex.Views.OrderPanels
{
    public partial class ReplacePanelPageView : AppCommon.Views.OrderPanels.ReplacePanelPageViewBase
    {
        /// <summary>
        /// Hands the base class the symbol-info control named in the XAML.
        /// </summary>
        protected override SymbolInfoViewBase SInfoView => this.sInfoView;
        public ReplacePanelPageView()
        {
            InitializeComponent();
        }

        public override void SetSideColor(Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.BaseDef.Side> sideOpt)
        {
            // With no side given nothing changes, so colors from an earlier call stay in place.
            if (FSharpUtil.IsSome(sideOpt))
            {
                var side = sideOpt.Value;
                // A lambda is stored rather than a color, so the color lookup runs only when it is
                // invoked.
                this._barColorSub.Value = () => side == MELSALIN.Model.BaseDef.Side.Buy ? UIUtil.ToColor("OrdBuyTitleColor") : UIUtil.ToColor("OrdSellTitleColor");
                // Buy selects the buy keys; any other side value falls to the sell keys.
                this.Resources["SBOnBtnColor"] = side == MELSALIN.Model.BaseDef.Side.Buy ? UIUtil.ToColor("OrdBuyAccentColor") : UIUtil.ToColor("OrdSellAccentColor");
                this.Resources["SBPnlColor"] = side == MELSALIN.Model.BaseDef.Side.Buy ? UIUtil.ToColor("OPBuyPnl") : UIUtil.ToColor("OPSellPnl");
                this.Resources["DoneOnBtnColor"] = side == MELSALIN.Model.BaseDef.Side.Buy ? UIUtil.ToColor("OrdBuyAccentColor") : UIUtil.ToColor("OrdSellAccentColor");
            }
        }
    }
}
