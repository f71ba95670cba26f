namespace MisaNo {
	using System;
	using Microsoft.FSharp.Core;

	/// <summary>
	/// Wraps a C# delegate as an F# function value, for the FSharp.Core calls of this assembly.
	/// </summary>
	internal sealed class DelegateToFSharpFunc<T, R> : FSharpFunc<T, R> {
		readonly Func<T, R> f;
		public DelegateToFSharpFunc(Func<T, R> f) { this.f = f; }
		public override R Invoke(T arg) { return f(arg); }
	}

	/// <summary>
	/// The curried two-argument form: applying the first argument gives a function of the second.
	/// </summary>
	internal sealed class DelegateToFSharpFunc<T1, T2, R> : OptimizedClosures.FSharpFunc<T1, T2, R> {
		readonly Func<T1, T2, R> f;
		public DelegateToFSharpFunc(Func<T1, T2, R> f) { this.f = f; }
		public override R Invoke(T1 arg1, T2 arg2) { return f(arg1, arg2); }
	}
}
