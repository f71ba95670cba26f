/*
 * Provides F# list helpers callable from C#, plus timing helpers that run a unit function and
 * report its elapsed milliseconds through a writer. The list helpers treat a node whose TailOrNull
 * is null as the empty list, and a null option as None.
 */
namespace MisaNo.Util {
	using System;
	using Microsoft.FSharp.Core;
	using System.Collections.Generic;
	using MisaNo.Util;

	public static class List{
		/// <summary>
		/// Returns the first non-None result of f, walking head to tail; an empty list or all-None
		/// results give null.
		/// </summary>
		public static FSharpOption<B> optFind<A,B>(FSharpFunc<A,FSharpOption<B>> f,
				Microsoft.FSharp.Collections.FSharpList<A> list){
			while(list.TailOrNull != null) { 
				var list2 = list.TailOrNull;
				var h = list.HeadOrDefault;
				var bRes = f.Invoke(h);
				if (bRes != null) {
					return bRes;
				}
				list = list2;
			}
			return null;
		}
		/// <summary>
		/// Rebuilds the whole list; an index outside the list returns an equal copy unchanged.
		/// </summary>
		public static Microsoft.FSharp.Collections.FSharpList<A> replaceNth<A>(
				Microsoft.FSharp.Collections.FSharpList<A> list,int ind ,A newItem){
			return Microsoft.FSharp.Collections.ListModule.MapIndexed<A,A>(new DelegateToFSharpFunc<int,A,A>(
				(i,item) => (i == ind)? (newItem): (item)
				),list);
		}
		/// <summary>
		/// Prepends each taken item onto resList, so order reverses: takeN 2 [1;2;3] [] gives
		/// [2;1]. Throws if the list runs out first, and a negative n skips the loop and reaches
		/// the invalid-arg throw.
		/// </summary>
		public static Microsoft.FSharp.Collections.FSharpList<A> takeN<A>(int n, Microsoft.FSharp.Collections.FSharpList<A> list,Microsoft.FSharp.Collections.FSharpList<A> resList){
			while(n>0){
				if (list.TailOrNull == null) {
					throw new  Exception("list element isn't enough");
				}
				var list2 = list.TailOrNull;
				var h = list.HeadOrDefault;
				var n2 = n-1;
				var tail2 = list.TailOrNull;
				resList = Microsoft.FSharp.Collections.FSharpList<A>.Cons(h,resList);

				list = tail2;
				n = n2;
			}
			if (n == 0) {
				return resList;
			}
			throw new Exception("invalid arg");
		}
		// FSharpList.Filterがあるけど引数の順番が違う＆(!=)が使えない。
		public static Microsoft.FSharp.Collections.FSharpList<A> remove<A>(A item,
				Microsoft.FSharp.Collections.FSharpList<A> list){

			// Drops every element structurally equal to item, not just the first.
			return Microsoft.FSharp.Collections.ListModule.Filter<A>( new DelegateToFSharpFunc<A,bool>(
				(item2) => !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<A>(item2, item)
				) , list);}

	}

	public static class CommonUtil {
		/// <summary>
		/// Times f with Environment.TickCount, formats "s elapsed" via printf "%s %d", and returns
		/// whatever write produces; "load" taking 15 ms writes "load 15".
		/// </summary>
		public static A stopwatchToF<A>(FSharpFunc<String,A> write,String s,
				FSharpFunc<Unit,Unit> f) {
			int timeTemp;
			var ticTemp = Environment.TickCount;
			f.Invoke(null);
			timeTemp = (Environment.TickCount - ticTemp);
			var write2 = write;
			return write2.Invoke(FSharpFunc<string, int>.InvokeFast(
				PrintfModule.PrintFormatToStringThen<FSharpFunc<string,FSharpFunc<int ,string>>>(
					new PrintfFormat<FSharpFunc<string,FSharpFunc<int,string>>,Unit,
						string ,string,Tuple<string,int>>("%s %d")) , s , timeTemp ));
		}
		/// <summary>
		/// Prints the timing line to the console and discards the unit result.
		/// </summary>
		public static void writeStopwatch(String s,FSharpFunc<Unit,Unit> f){
			stopwatchToF<Unit>
			( new DelegateToFSharpFunc<string,Unit>(x => { Console.WriteLine(x); return null; }) ,s, f);
		}
	}
}
