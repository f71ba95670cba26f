/*
 * Builds chart-layer values and display labels from chart data and F# chart types. datasToData
 * reverses an F# list of array chunks and joins them into one array, so the list [[3;4];[1;2]]
 * becomes [1;2;3;4]. The other helpers read the last element of a datum array and turn indicator,
 * bar-type and request-type values into short labels. Bar types that have no name are logged as
 * errors and shown as "-", while an unmatched request type throws.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Trading;
using Trading.SeriesData;
using static Trading.Chart.BaseTypes;
using MELSALIN.Common;


namespace MELSALIN.Model
{

/// <summary>
/// chart部分で必要となる基本機能（依存性のある部分） 
/// </summary>
public static partial class ChartUtil3
{
	#region datasToData

	///<summary>配列のリストを逆順にして一次元配列に連結する関数</summary> 
	public static T[] datasToData<T>(FSharpList<T[]> datas) {
		// 一次元配列データつくる。
		return ArrayModule.Collect<T[], T>(
				new IdentityArrayMapper<T>(), 
				ArrayModule.OfList<T[]>(ListModule.Reverse<T[]>( datas ))
			);
	}
	#endregion
	
	// ======================= to LastDt ======================= //
	
	public static ChDatum toLastDatum(ChDatum[] data) {
		// Precondition: data must be non-empty, because an empty array makes the index -1 and
		// throws IndexOutOfRangeException.
		return data[data.Length-1];
	}
	public static FSharpOption<DateTime> toLastDtOpt(ChDatum[] data) {
		// An empty array yields null, which is how F# represents None, so callers get an empty
		// option instead of an exception.
		if( data.Length > 0 ) {
			return FSharpOption<DateTime>.Some( data[data.Length-1].RealTime );
		}else{
			return null;	
		}
	}

//========================== timelabel用補助 ===============================

	public static string AppendIndicatorName(string s, FSharpOption<string> indicatorOpt) {
		// A null option is F# None, and in that case the label ends with the fixed no-indicator
		// text instead of an indicator name.
		if( indicatorOpt != null ) {
			FSharpOption<string> opt = indicatorOpt;
			string name = opt.Value;
			return s + ChartUtil.toIndName(name);
		}else{
			return s + "なし";
		}
	}
	// Trading.Chart.BaseTypesの現行のDataTypeを標記に変換.
	public static string dtToName(this DataType dt) {
		// Tag selects the union case, where 1 to 4 are the minute, day, week and month bars. Any
		// other tag is logged with %A formatting and shown as "-".
		switch( dt.Tag ) {
		default:
			string s1 = PrintfModule.PrintFormatToStringThen<FSharpFunc<DataType,string>>(
			 			new PrintfFormat<FSharpFunc<DataType,string>, Unit, string, string, DataType>("dtToName:unknown dt=%A")
			 		).Invoke(dt);
			Log.logF.Invoke(Log.LogType.LTERR, s1);
			return "-";
		case 1:	// 分足
			// Item is the bar length in minutes, so 5 gives "5分".
			int max = ((DataType.BarMin)dt).Item;
			return PrintfModule.PrintFormatToStringThen<FSharpFunc<int,string>>(
			 			new PrintfFormat<FSharpFunc<int,string>, Unit, string, string, int>("%d分")
		 			).Invoke(max);
		case 2: // 日足
			int t2 = ((DataType.BarDay)dt).Item;
			// Only single-period day bars have a name, and a value such as 2 is logged and shown
			// as "-". The week and month branches follow the same rule.
			switch( t2 ) {
				case 1: return "日";
				default:
					string s2 = PrintfModule.PrintFormatToStringThen<FSharpFunc<DataType,string>>(
					 			new PrintfFormat<FSharpFunc<DataType,string>, Unit, string, string, DataType>("dtToName:unknown dt=%A")
					 		).Invoke(dt);
					Log.logF.Invoke(Log.LogType.LTERR, s2);
					return "-";
			}
		case 3: // 週足
			int t3 = ((DataType.BarWeek)dt).Item;
			switch( t3 ) {
				case 1: return "週";
				default:
					string s3 = PrintfModule.PrintFormatToStringThen<FSharpFunc<DataType,string>>(
					 			new PrintfFormat<FSharpFunc<DataType,string>, Unit, string, string, DataType>("dtToName:unknown dt=%A")
					 		).Invoke(dt);
					Log.logF.Invoke(Log.LogType.LTERR, s3);
					return "-";
			}
		case 4: // 月足
			int t4 = ((DataType.BarMonth)dt).Item;
			switch( t4 ) {
				case 1: return "月";
				default:
					string s4 = PrintfModule.PrintFormatToStringThen<FSharpFunc<DataType,string>>(
					 			new PrintfFormat<FSharpFunc<DataType,string>, Unit, string, string, DataType>("dtToName:unknown dt=%A")
					 		).Invoke(dt);
					Log.logF.Invoke(Log.LogType.LTERR, s4);
					return "-";
			}
		}
	}
	
	public static string reqTToName(ChartUtil.ReqType reqType) {
		switch( reqType ) {
			case ChartUtil.ReqType.Normal: return "現値";
			case ChartUtil.ReqType.Bid: return "Bid";
			case ChartUtil.ReqType.Ask: return "Ask";
			// Any value outside the three listed members throws MatchFailureException rather than
			// returning a label.
			default: throw new MatchFailureException("/Users/runner/work/1/s/Source/Common/Source/MELSALIN.Model/chartCommon.fs", 33, 17); 
		}
	}

	internal sealed partial class IdentityArrayMapper<T> : FSharpFunc<T[], T[]> {
		internal IdentityArrayMapper() {
		}

		/// <summary>
		/// Returns each inner array unchanged, so Collect simply concatenates the chunks in order.
		/// </summary>
		public override T[] Invoke(T[] arr) => arr;
	}
}
}
