/*
 * Shows a line chart of daily bars for the security described by a KVOwner binding context. The
 * constructor builds a chart set around a shared F# reference cell holding the current ticket. The
 * first binding-context change binds the chart, applies the color pattern and style, and sets a
 * line plot. After that, each KVOwner context parses security type, symbol and exchange from its
 * key-value map and restarts the request only when the ticket differs. A parent change undoes the
 * binding, so the next context change binds again.
 */
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using MELSALIN.Common;
using MELSALIN.Model;
using Trading.Chart;
using Trading.SeriesData;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.ChartUtil;
using Ex = MELSALIN.Model.BaseDef.ExchangeCode;
using Chart = MELSALIN.Model.Chart;

namespace AppCommon.Views
{
	public class KVOwnerChartView : ChartView2
	{
		/// <summary>
		/// True from the one-time setup in OnBindingContextChanged until OnParentSet tears it down;
		/// it guards both setup and teardown.
		/// </summary>
		bool _didBind;
		readonly Chart.ChartSet _chSet;
		/// <summary>
		/// The same cell object is passed to the chart set, so writing Value here is visible to the
		/// chart set.
		/// </summary>
		readonly FSharpRef<Ticket> _ticketRef = new FSharpRef<Ticket>(Ticket.New(SecT.Index, "", default(Ex)));
		public KVOwnerChartView()
		{
			_chSet = new Chart.ChartSet(
				_ticketRef,
				new Chart.ChartSetPrm(
					FSharpOption<ChDatum[]>.None,
					Trading.Chart.BaseTypes.DataType.NewBarDay(1),
					ReqType.Normal,
					FSharpOption<string>.None,
					FSharpOption<string>.None,
					false),
				FuncConvert.FromFunc<bool, Unit>(_ => null),
				new Tuple<bool, bool>(false, false));
		}

		void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Xamarin.Forms.Color> pattern)
		{
			// Pattern changes are ignored while unbound.
			if (_didBind) SetColorPattern(name);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Runs on the first context change after construction, or after OnParentSet has
			// cleared _didBind.
			if (!_didBind)
			{
				Bind(_chSet.ChartWrap, _chSet.TouchMgr);
				SetColorPattern(Utils.ColorPatternUtil.Current);
				_chSet.ChartWrap.SetStyle(new Trading.Chart.Proto.ChartWrapStyle(
					new Tuple<bool, bool>(false, false),
					false,
					true,
					false,
					false,
					5,
					0,
					5,
					new MisaNo.UI.Primitive.Font(@"", 1, FontType.FTRegular),
					new MisaNo.UI.Primitive.Font(@"", 1, FontType.FTRegular),
					new MisaNo.UI.Primitive.Font(@"", 1, FontType.FTRegular),
					new MisaNo.UI.Primitive.Font(@"", 1, FontType.FTRegular),
					0,
					0.7,
					true)
				);
				// the plot after the style: setting it draws the chart, which reads the style
				_chSet.Controller.Chart.ChDataPlot = Trading.Chart.Proto.Util.linePlot(
					3,
					_chSet.Controller.Chart.ColorF);
				// Subscribes only when the environment flag is set; removing a handler that was
				// never added in OnParentSet does nothing.
				if (MELSALIN.Model.Environment.useChartColorPattern)
					Utils.ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
				_didBind = true;
			}
			if (BindingContext is KVOwner kvO)
			{
				try
				{
					// Any exception, such as Enum.Parse meeting a name not in SecT or
					// ExchangeCode, is only logged, and the current ticket and request stay as
					// they were.
					var type = (SecT)Enum.Parse(typeof(SecT), kvO.KV["SecurityType"]);
					var symbol = kvO.KV["Symbol"];
					var exchange = (Ex)Enum.Parse(typeof(Ex), kvO.KV["Exchange"]);
					var t = Ticket.New(type, symbol, exchange);

					// If the new ticket is equal to the current one, the request is not restarted,
					// so repeated context changes for the same security don't refetch.
					if (!_ticketRef.Value.Equals(t))
					{
						_ticketRef.Value = t;
						_chSet.StartReq();
					}
				}
				catch (Exception ex)
				{
					Log.error(ex.ToString());
				}
			}
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			if (_didBind)
			{
				// Resetting the ticket after stopping means a later context for the same security
				// counts as new and requests again.
				Dispose();
				_chSet.StopReq();
				_ticketRef.Value = Ticket.New(SecT.Index, "", default(Ex));
				_didBind = false;
				Utils.ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
			}
		}
	}

}
