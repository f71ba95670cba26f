/*
 * Declares dash style choices and an abstract disposable pen whose default Dispose does nothing.
 */
namespace MisaNo.UI
{
	using System;

	public enum DashStyle {
		Solid ,
		Dash,
		Dot,
		DashDot,
		DashDotDot
	}

	public abstract partial class Pen:IDisposable
	{
		public abstract DashStyle DashStyle{ get; set; }
		public virtual void Dispose() { }
	}
}
