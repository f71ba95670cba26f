// A chart as the launcher shows it: as on a phone, the renderer registered for the chart view
// (ChartView2Renderer) draws it, at the view's laid-out size, on the Android stand-in's canvas,
// which keeps the texts drawn (the price scale, the time labels, a read-out); they are written
// after [chart]. A view keeps the one renderer made for it, as a phone's does.
using System.Runtime.CompilerServices;
using AppCommon.Views;
using Xamarin.Forms.Platform.Android;

static class ChartScreen
{
	static readonly ConditionalWeakTable<ChartView2, IVisualElementRenderer> Renderers = new ConditionalWeakTable<ChartView2, IVisualElementRenderer>();

	/// <summary>The chart's line: [chart] and the texts its renderer draws, in the order drawn.</summary>
	public static string Describe(ChartView2 chart)
	{
		var renderer = Renderers.GetValue(chart, c => RendererFactory.GetRenderer(c));
		renderer.Tracker.UpdateLayout();
		var canvas = new Android.Graphics.Canvas(renderer.View.Width, renderer.View.Height);
		renderer.View.Draw(canvas);
		return "[chart] " + string.Join(" | ", canvas.Texts);
	}
}
