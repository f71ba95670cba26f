/*
 * Sends warnings and errors, each prefixed with its tag, through one replaceable F# logging
 * function, which discards every message until logF or setLogF installs a sink.
 */
namespace MisaNo {
	using System;
	using Microsoft.FSharp.Core;

	public static class Log {
		static FSharpFunc<String,Unit> logFunc = new DelegateToFSharpFunc<string,Unit>(
			(s) => null);

		public static FSharpFunc<String,Unit> logF {
			get { return logFunc; }
			set { logFunc = value; }
		}

		public static void logWarn(String s){
			logF.Invoke("[Warn]"+s);
		}
		public static void logErr(String s){
			logF.Invoke("[Error]"+s);
		}
		/// <summary>
		/// Wraps the action so it returns unit, letting plain C# callbacks become the sink.
		/// </summary>
		public static void setLogF(Action<String> f){logF = new DelegateToFSharpFunc<String,Unit>(
			(s) => {f(s); return null;});}
	}
}
