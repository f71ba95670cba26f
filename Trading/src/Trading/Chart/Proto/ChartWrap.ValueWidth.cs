using System;
using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart.Proto
{
    public partial class ChartWrap
    {
        /// <summary>
        /// The value distance a new parallel line starts at: a tenth of the value span the main
        /// area shows, read through the main area's reverse transform.
        /// </summary>
        public double GetValueWidth
        {
            get
            {
                IView view = _chart.View;
                AreaInfo main = view.AllAreaInfos.Item1;
                FSharpOption<TransferSet> tSet = view.AreaIntoToTransferSet(main);
                if (tSet == null) return 0.0;
                XYRevTransform rev = tSet.Value.xyRevTransformFactory.Invoke(null);
                double top = rev.interToValFunc.Invoke(rev.yUIToInterFunc.Invoke(main.Bounds.Top));
                double bottom = rev.interToValFunc.Invoke(rev.yUIToInterFunc.Invoke(main.Bounds.Top + main.Bounds.Height));
                return Math.Abs(top - bottom) / 10.0;
            }
        }
    }
}
