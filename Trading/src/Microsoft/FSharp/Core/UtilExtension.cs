/*
 * Adapts .NET delegates and F# function values to each other, so C# code can pass callbacks to
 * F#-style APIs, and decides whether a mouse event should start a chart pan or wheel scroll. Each
 * wrapper class stores one delegate or one FSharpFunc and forwards Invoke to it without changing
 * arguments or results. The CSharpFunc factories choose the wrapper that matches the delegate's
 * arity, and the ToFunc and ToAction extensions re-wrap an existing FSharpFunc subtype as its
 * plain base type. matchForPanWheel feeds MouseEventPredicate to ListModule.Exists to test the
 * event point against the chart's areas.
 */
using System;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
namespace Microsoft.FSharp.Core
{
    // Crossplatforming/extension methods
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Util
    {
    	/// <summary>
    	/// Returns a new object typed only as FSharpFunc&lt;Unit, TResult&gt;; each call goes
    	/// through FuncAdapter0 to the Invoke of x, so its results pass through unchanged.
    	/// </summary>
    	[CompilationSourceName("fsharpFuncToFunc0")]
    	public static FSharpFunc<Unit, TResult> ToFunc<TResult,c> (this c x) 
        where c:FSharpFunc<Unit, TResult>
    	{
    		return new FuncAdapter0<TResult,c>(x);
    	}
    	
    	[CompilationSourceName("fsharpFuncToFunc1")]
    	public static FSharpFunc<TArg, TResult> ToFunc<TArg,TResult,c> (this c x) 
        where c:FSharpFunc<TArg,TResult>
    	{
    		return new FuncAdapter1<TArg,TResult,c>(x);
    	}
    	
    	/// <summary>
    	/// Forwards like ToFunc, but for functions returning Unit; the adapter returns whatever
    	/// Unit value x itself returns.
    	/// </summary>
    	[CompilationSourceName("fsharpFuncToAction1")]
    	public static FSharpFunc<TArg,Unit> ToAction<TArg,c> (this c x) 
        where c:FSharpFunc<TArg, Unit>
    	{
    		return new ActionAdapter1<TArg,c>(x);
    	} 	
    	
	    [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class CSharpFunc
        {
	        /// <summary>
	        /// A parameterless Action becomes a function from Unit, and the unit argument is
	        /// ignored when it is invoked.
	        /// </summary>
	        internal static FSharpFunc<Unit, Unit> ToFSharpFunc (Action action)
	        {
	        	return new ParameterlessActionFunc (action);
	        }

	        internal static FSharpFunc<a, Unit> ToFSharpFunc<a> (Action<a> action)
	        {
	            return new ActionFunc1<a> (action);
	        }

	        /// <summary>
	        /// Delegates taking two to four arguments become curried F# functions: Action&lt;a,
	        /// b&gt; turns into FSharpFunc&lt;a, FSharpFunc&lt;b, Unit&gt;&gt;. Because the
	        /// wrappers derive from OptimizedClosures types, a call with all arguments at once goes
	        /// straight to the delegate, while applying one argument at a time still ends in the
	        /// same delegate call.
	        /// </summary>
	        internal static FSharpFunc<a, FSharpFunc<b, Unit>> ToFSharpFunc<a,b> (Action<a, b> action)
	        {
	        	return new ActionFunc2<a,b> (action);
	        }
	        
	        internal static FSharpFunc<a, FSharpFunc<b, FSharpFunc<c, Unit>>> ToFSharpFunc<a,b,c> (Action<a, b, c> action)
	        {
	        	return new ActionFunc3<a,b,c> (action);
	        }
	        
	        internal static FSharpFunc<a, FSharpFunc<b, FSharpFunc<c, FSharpFunc<d, Unit>>>> ToFSharpFunc<a,b,c,d> (Action<a, b, c, d> action)
	        {
	        	return new ActionFunc4<a,b,c,d> (action);
	        }
	
	        /// <summary>
	        /// The Func overloads mirror the Action ones but return the delegate's result instead
	        /// of unit, so Func&lt;int, int, int&gt; becomes FSharpFunc&lt;int, FSharpFunc&lt;int,
	        /// int&gt;&gt;.
	        /// </summary>
	        internal static FSharpFunc<Unit, b> ToFSharpFunc<b> (Func<b> func)
	        {
	            return new ParameterlessFuncWrapper<b> (func);
	        }
	
	        internal static FSharpFunc<a, b> ToFSharpFunc<a,b> (Func<a, b> func)
	        {
	            return new FuncWrapper1<a,b> (func);
	        }
	        
	        internal static FSharpFunc<a, FSharpFunc<b, c>> ToFSharpFunc<a,b,c> (Func<a, b, c> func)
	        {
	        	return new FuncWrapper2<a,b,c> (func);
	        }
	        
	        internal static FSharpFunc<a, FSharpFunc<b, FSharpFunc<c, d>>> ToFSharpFunc<a,b,c,d> (Func<a, b, c, d> func)
	        {
	        	return new FuncWrapper3<a,b,c,d> (func);
	        }
	        
	        internal static FSharpFunc<a, FSharpFunc<b, FSharpFunc<c, FSharpFunc<d, e>>>> ToFSharpFunc<a,b,c,d,e> (Func<a, b, c, d, e> func)
	        {
	        	return new FuncWrapper4<a,b,c,d,e> (func);
	        }
        } // C#Func
 
        
        internal class ParameterlessActionFunc : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Invoke calls this delegate directly, so a null action passed to the constructor only
            /// fails when the function is invoked, not when it is wrapped.
            /// </summary>
            public Action action;
            internal ParameterlessActionFunc (Action action)
            {
                this.action = action;
            }

            public override Unit Invoke (Unit unitVar0)
            {
                action.Invoke ();
                // F# represents the unit value as null, so null is the Unit result.
                return null;
            }
        }

        internal class ActionFunc1<a> : FSharpFunc<a, Unit>
        {
            public Action<a> action;
            internal ActionFunc1 (Action<a> action)
            {
                this.action = action;
            }

            public override Unit Invoke (a b)
            {
                action.Invoke (b);
                return null;
            }
        }
        
        internal class ActionFunc2<a,b> : OptimizedClosures.FSharpFunc<a, b, Unit>
        {
        	public Action<a,b> action;
        	internal ActionFunc2 (Action<a, b> action)
        	{
        		this.action = action;
        	}
        	
        	/// <summary>
        	/// Reached both by a direct two-argument call and, through the OptimizedClosures base,
        	/// after the first argument has been partially applied.
        	/// </summary>
        	public override Unit Invoke (a c, b d)
        	{
        		action.Invoke (c, d);
        		return null;
        	}
        }
        
        internal class ActionFunc3<a,b,c> : OptimizedClosures.FSharpFunc<a, b, c, Unit>
        {
        	public Action<a, b, c> action;
        	internal ActionFunc3 (Action<a, b, c> action)
        	{
        		this.action = action;
        	}
        	
        	public override Unit Invoke (a d, b e, c f)
        	{
        		action.Invoke (d, e, f);
        		return null;
        	}
        }
        
        internal class ActionFunc4<a,b,c,d> : OptimizedClosures.FSharpFunc<a, b, c, d, Unit>
        {
        	public Action<a, b, c, d> action;
        	internal ActionFunc4 (Action<a, b, c, d> action)
        	{
        		this.action = action;
        	}
        	
        	public override Unit Invoke (a e, b f, c g, d h)
        	{
        		action.Invoke (e, f, g, h);
        		return null;
        	}
        }

        internal partial class ParameterlessFuncWrapper<b> : FSharpFunc<Unit, b>
        {
            public Func<b> func;
            internal ParameterlessFuncWrapper (Func<b> func)
            {
                this.func = func;
            }

            /// <summary>
            /// Each call runs func again, so no result is cached between invocations.
            /// </summary>
            public override b Invoke (Unit unitVar0)
            {
                return func.Invoke ();
            }
        }
        
        internal partial class FuncWrapper1<a,b> : FSharpFunc<a, b>
        {
            public Func<a, b> func;
            internal FuncWrapper1 (Func<a, b> func)
            {
            	this.func = func;
            }

            public override b Invoke (a x)
            {
            	return func.Invoke (x);
            }
        }
        
        internal partial class FuncWrapper2<a,b,c> : OptimizedClosures.FSharpFunc<a, b, c>
        {
            public Func<a, b, c> func;
            internal FuncWrapper2 (Func<a, b, c> func)
            {
            	this.func = func;
            }

            public override c Invoke (a x, b y)
            {
            	return func.Invoke (x, y);
            }
        }
        
        internal partial class FuncWrapper3<a,b,c,d> : OptimizedClosures.FSharpFunc<a, b, c, d>
        {
            public Func<a, b, c, d> func;            
            internal FuncWrapper3 (Func<a, b, c, d> func)
            {
            	this.func = func;
            }

            /// <summary>
            /// Arguments reach func in the same order in which the curried function takes them.
            /// </summary>
            public override d Invoke (a x, b y, c z)
            {
            	return func.Invoke (x, y, z);
            }
        }
        
        internal partial class FuncWrapper4<a,b,c,d,e> : OptimizedClosures.FSharpFunc<a, b, c, d, e>
        {
            public Func<a, b, c, d, e> func;            
            internal FuncWrapper4 (Func<a, b, c, d, e> func)
            {
            	this.func = func;
            }

            public override e Invoke (a x, b y, c z, d w)
            {
            	return func.Invoke (x, y, z, w);
            }
        }
        
        internal partial class FuncAdapter0<TResult,c> : FSharpFunc<Unit, TResult>
        where c:FSharpFunc<Unit, TResult>
        {
        	/// <summary>
        	/// Keeps the concrete subtype c, while the adapter itself is seen only as the base
        	/// FSharpFunc.
        	/// </summary>
        	public c Inner;
        	internal FuncAdapter0 (c x)
        	{
        		this.Inner = x;
        	}

        	public override TResult Invoke (Unit unitVar0)
        	{
        		return Inner.Invoke (unitVar0);
        	}
        }
        
        internal partial class FuncAdapter1<TArg,TResult,c> : FSharpFunc<TArg, TResult>
        where c:FSharpFunc<TArg, TResult>
        {
        	public c Inner;
        	internal FuncAdapter1 (c x)
        	{
        		this.Inner = x;
        	}

        	public override TResult Invoke (TArg x)
        	{
        		return Inner.Invoke (x);
        	}
        }
        
        internal partial class ActionAdapter1<TArg,c> : FSharpFunc<TArg, Unit>
        where c:FSharpFunc<TArg, Unit>
        {
        	public c Inner;
        	internal ActionAdapter1 (c x)
        	{
        		this.Inner = x;
        	}

        	public override Unit Invoke (TArg x)
        	{
        		return Inner.Invoke (x);
        	}
        }
    }
}

namespace Trading.Chart
{
	[CompilationMapping (SourceConstructFlags.Module)]
	public static partial class PanWheelUtil
	{
		internal partial class MouseEventPredicate : FSharpFunc<BaseTypes.AreaInfo, bool>
		{
			/// <summary>
			/// The event is captured at construction because ListModule.Exists passes the predicate
			/// only the area.
			/// </summary>
			public MouseEvent Mouse;
			internal MouseEventPredicate (MouseEvent me)
			{
				this.Mouse = me;
			}

			/// <summary>True when the event's point lies in the area.</summary>
			public override bool Invoke (BaseTypes.AreaInfo aInfo)
			{
				// Only X and Y are used here, because matchForPanWheel has already checked the
				// event type and button before it builds this predicate.
				return aInfo.Bounds.Contains (new PointF (Mouse.X, Mouse.Y));
			}
		}

		/// <summary>
		/// Claims a pan (left button down) or a wheel event that falls in one of the main and sub
		/// areas, unless the chart shows all its data, where there is nothing to scroll.
		/// </summary>
		public static MouseHandleResult matchForPanWheel (bool isPan, FSharpFunc<Unit, bool> isShowAll, FSharpFunc<Unit, Microsoft.FSharp.Collections.FSharpList<BaseTypes.AreaInfo>> getMainSubAInfoList, MouseEvent me)
		{
			// With isPan true, only a left-button Down counts; with isPan false, only a Wheel
			// event counts, whatever its button. For example, a left Down with isPan false is not
			// its event.
			bool isItsEvent = isPan ? me.EventType == MouseEventType.Down && me.Button == MouseButtons.Left : me.EventType == MouseEventType.Wheel;
			// The conditions are evaluated in order and && stops early. So isShowAll runs only for
			// a matching event, and the area list is fetched only when the chart is not showing
			// everything. Both functions take unit, passed as null, and Exists stops at the first
			// area that contains the point.
			if (isItsEvent && !isShowAll.Invoke (null) && Microsoft.FSharp.Collections.ListModule.Exists (new MouseEventPredicate (me), getMainSubAInfoList.Invoke (null)))
				return MouseHandleResult.NewMHRHandled (Cursor.CurDefault);
			// The event is not handled when its kind doesn't match, when the chart shows all its
			// data, or when the point lies outside every area, and that includes an empty area
			// list.
			return MouseHandleResult.MHRNotHandled;
		}
	}
}
