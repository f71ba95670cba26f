/*
 * Defines, inside RestUtil, an error union for a sync connection, a connection record, a
 * query-parameter union and the small function objects they rely on. The three WSyncErr cases
 * carry the same error code, message and exception and differ only in case type, which Tag turns
 * into 0, 1 or 2. Equality and hashing check Tag first and then defer to RestUtil.HashWSyncErr and
 * the EqualWSyncErr helpers. KeyValueLogHandler formats a key/value pair through a curried printf
 * function wrapped by CurriedStringFunc2 and StringFuncAdapter, then logs it at info level.
 * WSyncCon runs its optional disconnect action through ActionInvoker.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model {
  public static partial class RestUtil {

    /// <summary>
    /// Wraps a one-argument string function so it can be passed on as its own FSharpFunc subclass;
    /// Invoke forwards the argument unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncAdapter : FSharpFunc<String, String> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<String, String> innerFunc;

      internal StringFuncAdapter(FSharpFunc<String, String> innerFunc) {
        this.innerFunc = innerFunc;
      }

      public override String Invoke(String arg) => innerFunc.Invoke(arg);
    }

    /// <summary>
    /// Adapts a curried two-string function: applying the first string gives back a
    /// StringFuncAdapter that waits for the second.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFunc2 : FSharpFunc<String, FSharpFunc<String, String>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<String, FSharpFunc<String, String>> outerFunc;

      internal CurriedStringFunc2(FSharpFunc<String, FSharpFunc<String, String>> outerFunc) {
        this.outerFunc = outerFunc;
      }

      public override FSharpFunc<String, String> Invoke(String arg) => new StringFuncAdapter(outerFunc.Invoke(arg));
    }

    /// <summary>
    /// Function object that logs one key/value pair, for example ("a", "b") becomes the info
    /// message "SetKV [a]= b".
    /// </summary>
    [Serializable]
    internal sealed class KeyValueLogHandler : FSharpFunc<Tuple<String, String>, Unit> {
      internal KeyValueLogHandler() { }

      public override Unit Invoke(Tuple<String, String> _tupledArg_) {

        var _Key_ = _tupledArg_.Item1;

        var _value_ = _tupledArg_.Item2;

        // The format has two %s holes, so the result is a curried function that needs both strings
        // before it produces text.
        var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<String, FSharpFunc<String, String>>>(new PrintfFormat<FSharpFunc<String, FSharpFunc<String, String>>, Unit, String, String, Tuple<String, String>>("SetKV [%s]= %s"));

        var info = FSharpFunc<String, String>.InvokeFast<String>(new CurriedStringFunc2(format), _Key_, _value_);

        // Passes the severity first and the formatted text second to the shared logger function.
        FSharpFunc<Log.LogType, String>.InvokeFast<Unit>(Log.logF, Log.LogType.LTINFO, info);

        // F# represents unit as null, so returning null means the handler produced no value.
        return null;
      }
    }

    /// <summary>
    /// Three-case error union; the internal constructor limits subclasses to this assembly, so
    /// values are built only through the New factories.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class WSyncErr : IEquatable<WSyncErr>, IStructuralEquatable {
      internal WSyncErr() { }

      /// <summary>
      /// Each factory takes the same (code, message, exception) triple and stores the values as
      /// given, null included.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static WSyncErr NewWSEConFail(Int32 _errCode, String _errMsg, Exception _ex) => new WSyncErr.WSEConFail(_errCode, _errMsg, _ex);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Boolean IsWSEConFail => this is WSyncErr.WSEConFail;

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static WSyncErr NewWSEStreamFail(Int32 _errCode, String _errMsg, Exception _ex) => new WSyncErr.WSEStreamFail(_errCode, _errMsg, _ex);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Boolean IsWSEStreamFail => this is WSyncErr.WSEStreamFail;

      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static WSyncErr NewWSESubFail(Int32 _errCode, String _errMsg, Exception _ex) => new WSyncErr.WSESubFail(_errCode, _errMsg, _ex);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Boolean IsWSESubFail => this is WSyncErr.WSESubFail;

      /// <summary>
      /// Numbers match the case indexes in the CompilationMapping attributes: WSEConFail 0,
      /// WSEStreamFail 1, WSESubFail 2.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Int32 Tag => this is WSyncErr.WSESubFail ? 2
        : this is WSyncErr.WSEStreamFail ? 1
        : 0;


      /// <summary>
      /// Debugger display uses F# structured %A printing of the whole value, so the case name and
      /// its fields appear together.
      /// </summary>
      [SpecialName]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WSyncErr, String>>(new PrintfFormat<FSharpFunc<WSyncErr, String>, Unit, String, String, String>("%+0.8A")).Invoke(this);

      public override String ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WSyncErr, String>>(new PrintfFormat<FSharpFunc<WSyncErr, String>, Unit, String, String, WSyncErr>("%+A")).Invoke(this);


      /// <summary>
      /// Hashing is delegated to HashWSyncErr with the supplied comparer; a null receiver hashes to
      /// 0.
      /// </summary>
      public Int32 GetHashCode(IEqualityComparer comp) => this != null ? RestUtil.HashWSyncErr(comp, this, null) : 0;

      /// <summary>
      /// Uses F#'s generic equality comparer, so it matches hashing done through the structural
      /// overload with that comparer.
      /// </summary>
      public sealed override Int32 GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);


      /// <summary>
      /// A non-WSyncErr or null argument gives false, and different Tags give false without calling
      /// the comparer; only same-case values reach EqualWSyncErrWithComparer.
      /// </summary>
      public Boolean Equals(object obj, IEqualityComparer comp) =>
        this != null
          ? !(obj is WSyncErr o)
            ? false
            : this.Tag == o.Tag
              ? RestUtil.EqualWSyncErrWithComparer(this, o, comp, null)
              : false
          : obj == null ? true : false;


      /// <summary>
      /// Same Tag check as the structural overload, but case contents go to EqualWSyncErrDefault
      /// with no caller-supplied comparer.
      /// </summary>
      public Boolean Equals(WSyncErr obj) =>
        this != null
          ? obj != null
            ? this.Tag == obj.Tag
              ? RestUtil.EqualWSyncErrDefault(this, obj, null)
              : false
            : false
          : null == obj ? true : false;


      /// <summary>
      /// Routes through the typed Equals, so object equality also ignores custom comparers; a null
      /// argument fails the pattern and returns false.
      /// </summary>
      public sealed override Boolean Equals(object obj) => obj is WSyncErr o ? Equals(o) : false;


      /// <summary>
      /// Each case holds its three values in readonly fields set once by the internal constructor.
      /// In the mapping attributes the second number is the case index and the third the field
      /// position.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(WSyncErr.WSEConFailDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class WSEConFail : WSyncErr {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly int _errCode;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly string _errMsg;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly Exception _ex;

        internal WSEConFail(int _errCode, string _errMsg, Exception _ex) {
          this._errCode = _errCode;
          this._errMsg = _errMsg;
          this._ex = _ex;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public int errCode => _errCode;
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public string errMsg => _errMsg;
        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        public Exception ex => _ex;

      }

      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(WSyncErr.WSEStreamFailDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class WSEStreamFail : WSyncErr {

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly int _errCode;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly string _errMsg;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly Exception _ex;

        internal WSEStreamFail(int _errCode, string _errMsg, Exception _ex) {
          this._errCode = _errCode;
          this._errMsg = _errMsg;
          this._ex = _ex;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public int errCode => _errCode;

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public string errMsg => _errMsg;

        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        public Exception ex => _ex;
      }

      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(WSyncErr.WSESubFailDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class WSESubFail : WSyncErr {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly int _errCode;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly string _errMsg;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly Exception _ex;

        internal WSESubFail(int _errCode, string _errMsg, Exception _ex) {
          this._errCode = _errCode;
          this._errMsg = _errMsg;
          this._ex = _ex;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public int errCode => _errCode;
        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        public string errMsg => _errMsg;
        [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
        public Exception ex => _ex;
      }


      /// <summary>
      /// Proxy named by DebuggerTypeProxy: it shows the three fields of a case because the backing
      /// fields are hidden from the debugger.
      /// </summary>
      [SpecialName]
      internal class WSEConFailDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal WSEConFail _obj;

        public WSEConFailDebugView(WSEConFail obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public int errCode => _obj._errCode;

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public string errMsg => _obj._errMsg;

        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        public Exception ex => _obj._ex;
      }

      [SpecialName]
      internal class WSEStreamFailDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal WSEStreamFail _obj;

        public WSEStreamFailDebugView(WSEStreamFail obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public int errCode => _obj._errCode;

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public string errMsg => _obj._errMsg;

        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        public Exception ex => _obj._ex;
      }

      [SpecialName]
      internal class WSESubFailDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal WSESubFail _obj;

        public WSESubFailDebugView(WSESubFail obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public int errCode => _obj._errCode;

        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        public string errMsg => _obj._errMsg;

        [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
        public Exception ex => _obj._ex;
      }
    }


    /// <summary>
    /// Holds one connection's url, subscription argument, receive and error callbacks, and an
    /// optional disconnect action. Fields are internal and there is only the default constructor,
    /// so code in this assembly fills them in.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class WSyncCon {
      internal string url;

      internal String subArg;

      internal FSharpFunc<Unit, Object> onRecv;

      internal FSharpFunc<object, Object> onErr;

      /// <summary>
      /// None means no disconnect handler has been set, and disCon then does nothing.
      /// </summary>
      internal FSharpOption<Action> _disConFOpt;

      /// <summary>
      /// OptionModule.Iterate calls ActionInvoker only for Some, so each disCon call runs the
      /// stored Action once; calling it twice runs it twice.
      /// </summary>
      internal void disCon() => OptionModule.Iterate<Action>(new ActionInvoker(), _disConFOpt);
    }


    /// <summary>
    /// Function object that runs an Action and returns unit, letting a plain delegate be used where
    /// an F# function is expected.
    /// </summary>
    [Serializable]
    internal sealed class ActionInvoker : FSharpFunc<Action, Unit> {
      internal ActionInvoker() { }

      public override Unit Invoke(Action f) {
        f.Invoke();
        return null;
      }
    }


    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class QueryParam {
      /// <summary>
      /// Union of query parameters: the internal constructor restricts subclasses to this assembly,
      /// so values come from NewQ or NewQF.
      /// </summary>
      internal QueryParam() { }

      /// <summary>
      /// Q holds a fixed string that is known when the parameter is created.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static QueryParam NewQ(string item) => new QueryParam.LiteralParam(item);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsQ => this is QueryParam.LiteralParam;

      /// <summary>
      /// QF holds a function and produces its string only when invoked, so the value is read at use
      /// time, not at creation.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static QueryParam NewQF(FSharpFunc<Unit, string> item) => new QueryParam.DeferredParam(item);

      /// <summary>
      /// Like IsQ, this tests the runtime case type, and exactly one of the two is true for a value
      /// built by the factories.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsQF => this is QueryParam.DeferredParam;

    }
  }
}
