/*
 * Sets up the application object and builds a reusable view for a text label. The constructor
 * loads the XAML, records the first App created as Instance, then starts a background service,
 * logging any failure. The helper returns a two-column grid holding an auto-sizing label; it reads
 * font size, height and colour from the app resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Disposables;

using static PortableSpice.LogUtil;
using AppCommon;
using AppCommon.Controls;

namespace ElnoRex
{
	public partial class App : AppBase
	{
        static App()
        {
        }
        public App() : base()
        {
            InitializeComponent();

            // Only the first App constructed is stored, and later instances leave Instance
            // unchanged.
            if (Instance == null)
                Instance = this;
            // A startup failure is logged and swallowed so construction still completes.
            try
            {
                MELSALIN.Common.Background.PowerToolsAndroid.Start();

            }
            catch (Exception ex) { Log(ex); }
        }

        private View CreateAdjustLabelTemplateContent()
        {
            var grid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Column 0 takes the remaining width and column 1 is an empty fixed strip, so a
            // 200-wide grid leaves 180 for the label.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            var label = new AdjustLabel
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(label, 0);
            label.SetValue(AdjustLabel.AdjustFontSizeProperty, true);
            // This indexer throws if LFont is missing, and the cast fails unless the value is a
            // double.
            label.FontSize = (double)Resources["LFont"];
            // With a Source and no Path, the binding yields the BtnHeight resource object itself
            // as the height.
            label.SetBinding(VisualElement.HeightRequestProperty, new Binding { Source = Resources["BtnHeight"] });
            // The text comes from the Text property of the control this template is applied to.
            label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            // The colour follows later changes to the ContentMainColor resource.
            label.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");

            grid.Children.Add(label);
            return grid;
        }

	}
}
