/*
 * Supplies static helpers in the System namespace: DateTime bounds, a cached int-to-byte F#
 * function, and number-to-string wrappers.
 */
namespace System{
	using System.Collections.Generic;
	using MisaNo.Util;
	using Microsoft.FSharp.Core;

	public static class JsOverride{
		static readonly FSharpFunc<int,byte> byteFunc =  FuncConvert.FromFunc( (int x) => (byte)x);
		public static DateTime dateTimeMin { get { return DateTime.MinValue; } }
		public static DateTime dateTimeMax { get { return DateTime.MaxValue; } }
		public static FSharpFunc<int,byte> @byte { get { return byteFunc; } }
		public static string str<A>(A v) { return v.ToString();}
		/// <summary>
		/// Pads to at least two digits: 7 gives "07".
		/// </summary>
		public static string strD2(int v) { return v.ToString("d2");}
		/// <summary>
		/// Builds the format "F" plus the digit count, so Some 3 with 1.23456 gives "1.235"; None
		/// falls back to the default ToString.
		/// </summary>
		public static string strN(FSharpOption<int> nOpt , double v) {
			if (nOpt != null) {
				int n = nOpt.Value;
				return v. ToString(PrintfModule.PrintFormatToStringThen<FSharpFunc<int,string>> (
					new PrintfFormat<FSharpFunc<int,string>,Unit,string,string,int>("F%d")).Invoke(n));
			} else  {
				return v.ToString();
			}
		}
		public static string strF2(double v){return v.ToString("F2");}
		public static List<T> AsList<T>(List<T> a) { return a;}
	}
}
