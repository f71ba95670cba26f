/*
 * Describes how login is driven and what a startup login can report. ILoginMgr exposes the current
 * user both as a value and as an observable. It also offers asynchronous login and startup login,
 * and a synchronous logout. StartupLoginResult is a closed set of three cases: SLRAutoLogin
 * carries a user id and a no-argument function, while the other two carry nothing and exist as
 * shared single instances. Callers can branch on the Is properties, on Tag compared with Tags, or
 * by a type test on SLRAutoLogin, the only public case class.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Runtime.CompilerServices;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using SQLite;

namespace MELSALIN.Model {
  public static class CommonServices {
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ILoginMgr {
      User CurrentUser { 
        get;
      }
      IObservable<User> CurrentUserOb { 
        get;
      }
      /// <summary>
      /// Takes a user id and a password; the async result is either None or Some of a function that
      /// takes and returns unit.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Login(string _uId, string _pwd);
      void Logout();
      FSharpAsync<StartupLoginResult> StartupLogin();
      void OverrideAccAttrByMaster(Services.AccMaster _acc);
    }
     
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)] 
    public abstract class StartupLoginResult {
      /// <summary>
      /// Each field-less case is built once here, so SLROpenOrNoLogin and SLRStopApp return the
      /// same object on every read.
      /// </summary>
      internal static readonly StartupLoginResult _unique_SLROpenOrNoLogin = new StartupLoginResult._SLROpenOrNoLogin();
      internal static readonly StartupLoginResult _unique_SLRStopApp = new StartupLoginResult._SLRStopApp();
      /// <summary>
      /// The internal constructor lets only types in this assembly derive, which keeps outside code
      /// from adding cases.
      /// </summary>
      internal StartupLoginResult() {
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static StartupLoginResult NewSLRAutoLogin(
        string _uId, 
        FSharpFunc<Unit, Unit> _doOnStartF)
      {
        return new StartupLoginResult.SLRAutoLogin(_uId, _doOnStartF);
      }
      public bool IsSLRAutoLogin { 
        get {
          return this is StartupLoginResult.SLRAutoLogin;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static StartupLoginResult SLROpenOrNoLogin { 
        get {
          return StartupLoginResult._unique_SLROpenOrNoLogin;
        }
      }
      public bool IsSLROpenOrNoLogin { 
        get {
          return this is StartupLoginResult._SLROpenOrNoLogin;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static StartupLoginResult SLRStopApp { 
        get {
          return StartupLoginResult._unique_SLRStopApp;
        }
      }
      public bool IsSLRStopApp { 
        get {
          return this is StartupLoginResult._SLRStopApp;
        }
      }
      /// <summary>
      /// Tag must match the UnionCase numbers: AutoLogin 0, OpenOrNoLogin 1, StopApp 2. Anything
      /// that is neither singleton type counts as 0.
      /// </summary>
      /// <summary>
      /// The Tag values of the cases, for comparing with Tag.
      /// </summary>
      public static class Tags {
        public const int SLRAutoLogin = 0;
        public const int SLROpenOrNoLogin = 1;
        public const int SLRStopApp = 2;
      }

      public int Tag {
        get {
          return this is StartupLoginResult._SLRStopApp
            ? 2
            : this is StartupLoginResult._SLROpenOrNoLogin
            ? 1
            : 0;
        }
      }

      /// <summary>
      /// Formats with the %+A structured printing from FSharp.Core; a new format object is built on
      /// every call.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<StartupLoginResult, string>>(
          new PrintfFormat<FSharpFunc<StartupLoginResult, string>, Unit, string, string, StartupLoginResult>("%+A")
        ).Invoke(this);
      }
      
      [Serializable]
      public class SLRAutoLogin : StartupLoginResult {
        /// <summary>
        /// Both fields are readonly and set once in the constructor, so a case value does not
        /// change after creation.
        /// </summary>
        internal readonly string _uId;
        internal readonly FSharpFunc<Unit, Unit> _doOnStartF;
        internal SLRAutoLogin(string _uId, FSharpFunc<Unit, Unit> _doOnStartF)
        : base() {
          this._uId = _uId;
          this._doOnStartF = _doOnStartF;
        }
        /// <summary>
        /// The last number is the field's position within the case: uId first, doOnStartF second.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public string uId {
          get {
            return this._uId;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public FSharpFunc<Unit, Unit> doOnStartF {
          get {
            return this._doOnStartF;
          }
        }
      }
      
      [Serializable]
      internal class _SLROpenOrNoLogin : StartupLoginResult {
        internal _SLROpenOrNoLogin()
        : base() {
        }
      }
      
      [Serializable]
      internal class _SLRStopApp : StartupLoginResult {
        internal _SLRStopApp()
        : base() {
        }
      }
    }
  }
}
