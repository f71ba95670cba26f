/*
 * Keeps the chart view's colors matched to the shared color pattern: it applies the current
 * pattern when a binding context first arrives, and again on each pattern change, through a static
 * event subscribed in the constructor and removed in Dispose.
 */
using AppCommon.Utils;
using AppCommon.Views.OrderPanels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartOrderPageView : ChartOrderPageViewBase, IDisposable
    {
        bool isInitialized = false;

        public ChartOrderPageView()
        {
            InitializeComponent();

            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }

        public void Dispose()
        {
            // Without this, the static event keeps a reference to this view after it is discarded.
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null && !isInitialized)
            {
                _chartView.SetColorPattern(ColorPatternUtil.Current);
                isInitialized = true;
            }
        }

        private void ColorPatternUtil_ColorPatternChanged(string name, System.Collections.Generic.Dictionary<string, Color> pattern)
        {
            _chartView.SetColorPattern(ColorPatternUtil.Current);
        }
    }
}
