// Stand-in for Java.Lang of Mono.Android (the Java interop base types), which cannot be had here:
// only the members that ElnoRex.Droid and AppCommon.Droid use.
using System;

namespace Java.Lang
{
	/// <summary>Base of every Java-backed object; Dispose releases nothing here.</summary>
	public class Object : IDisposable
	{
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			IsDisposed = true;
		}
	}

	/// <summary>Text as Java hands it around (String, Spanned and the like).</summary>
	public interface ICharSequence
	{
	}

	public static class Math
	{
		public static double Abs(double a) => System.Math.Abs(a);
		public static float Abs(float a) => System.Math.Abs(a);
	}

	/// <summary>The Java runtime; Gc asks the .NET collector to run.</summary>
	public class Runtime : Object
	{
		static readonly Runtime _runtime = new Runtime();

		public static Runtime GetRuntime() => _runtime;

		public void Gc() => GC.Collect();
	}
}
