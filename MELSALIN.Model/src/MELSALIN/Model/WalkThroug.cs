/*
 * Runs the end of a guided tour: a view model turns command keys into navigation requests, and a
 * final popup is shown. Closing that popup schedules completion. About one second later a marker
 * entry is written through the storage service, and the shared completion source receives 0, so
 * code awaiting its task resumes. The done check later reads that same storage entry back.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static MELSALIN.Model.Storage;

namespace MELSALIN.Model {
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class WalkThroug {
    /// <summary>
    /// Delegates to the shared state class, so every reader and writer sees one source; it starts
    /// as null there and must be assigned before MarkFinished runs.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static TaskCompletionSource<int> walkThrougFinTaskCmplSrc {
      get { return Trading.Orders.WalkthroughState.FinSource; }
      set { Trading.Orders.WalkthroughState.FinSource = value; }
    }

    /// <summary>
    /// True whenever any string is stored under the key, whatever its content; only a null read
    /// gives false.
    /// </summary>
    public static bool isWalkthroughFin() {
      IStorageMgr stg = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      return (stg.ReadAsString("walkthrough.dat") == null) ? false : true;
    }
    /// <summary>
    /// Writes the marker before completing the source; SetResult completes a source only once, so a
    /// second call on the same source throws.
    /// </summary>
    public static void MarkFinished() {
      IStorageMgr stg = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      stg.WriteAsString("walkthrough.dat", "done");

      WalkThroug.walkThrougFinTaskCmplSrc.SetResult(0);
    }

    /// <summary>
    /// Returns whatever the caller-supplied function yields for the popup message; the close
    /// callback starts the delayed finish.
    /// </summary>
    public static a showWalkThrougLast<a>(FSharpFunc<ViewMessage, a> vMsgF) {
      FSharpFunc<Unit, Unit> OnClosedF = new StartDelayedFinish();
      return vMsgF.Invoke(ViewMessage.NewVMShowAsTopmostPopup(new WalkThrougLastVM(), false, false, true,
        FSharpOption<FSharpFunc<Unit, Unit>>.Some(OnClosedF)));
    }

    [Serializable]
    internal sealed class FinishWalkthrough : FSharpFunc<Unit, FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal FinishWalkthrough() { }
      /// <summary>
      /// Last step of the delayed chain, returning an empty async.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg1) {
        WalkThroug.MarkFinished();
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    [Serializable]
    internal sealed class BindFinishAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindFinishAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      /// <summary>
      /// Runs computation, then passes its unit result to binder within the same async context.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
    [Serializable]
    internal sealed class DelayedFinish : FSharpFunc<Unit, FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal DelayedFinish() { }
      /// <summary>
      /// Chains a 1000 ms sleep with FinishWalkthrough, so marking happens about one second after
      /// the popup closes.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        FSharpAsync<Unit> arg00 = FSharpAsync.Sleep(1000);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg01 = new FinishWalkthrough();
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindFinishAsync(arg00, arg01));
      }
    }
    [Serializable]
    internal sealed class StartDelayedFinish : FSharpFunc<Unit, Unit> {
      [DebuggerNonUserCode]
      internal StartDelayedFinish() { }
      public override Unit Invoke(Unit unitVar0) {
        // StartImmediate begins on the calling thread with no cancellation token; the sleep
        // continues asynchronously, so the close handler does not block.
        FSharpAsync<Unit> startup = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new DelayedFinish());
        FSharpAsync.StartImmediate(startup, (FSharpOption<System.Threading.CancellationToken>)null);
        return (Unit)null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class WalkThrougVM : ViewModelBase {
      /// <summary>
      /// Gets the key string plus postVMsg, so the navigation target can post view messages with
      /// this model as sender.
      /// </summary>
      internal FSharpFunc<Tuple<string, FSharpFunc<ViewMessage, Unit>>, Unit> keyToNavF;

      internal FSharpFunc<ViewMessage, Unit> postVMsg;

      /// <summary>
      /// Set to 1 as the constructor's last step; the command getter checks it to reject use before
      /// construction completes.
      /// </summary>
      internal int InitState;

      public WalkThrougVM(FSharpFunc<Tuple<string, FSharpFunc<ViewMessage, Unit>>, Unit> keyToNavF) {
        this.keyToNavF = keyToNavF;
        postVMsg = new PostWalkthroughMessage(this);
        InitState = 1;
      }

      public ICommand KeyToNavCmd {
        get {
          if (InitState < 1) {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          // A new handler and command are made on each read.
          return MELSALIN.Model.Core.VmUtil.toEverCmd(new KeyToNavHandler(this));
        }
      }
    }

    /// <summary>
    /// The last tour page; its view binds nothing.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class WalkThrougLastVM : ViewModelBase {
    }

    [Serializable]
    internal sealed class PostWalkthroughMessage : FSharpFunc<ViewMessage, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WalkThrougVM sender;
      [DebuggerNonUserCode]
      internal PostWalkthroughMessage(WalkThrougVM sender) {
        this.sender = sender;
      }
      public override Unit Invoke(ViewMessage vMsg) {
        GlobalDef.postVMsg<WalkThrougVM, ViewMessage>(this.sender, vMsg);
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class KeyToNavHandler : FSharpFunc<object, Unit> {
      public WalkThrougVM @this;

      internal KeyToNavHandler(WalkThrougVM @this)
      {
          this.@this = @this;
      }
      public override Unit Invoke(object key) {
        // A null key becomes the empty string; any other key uses ToString, so the integer 3 gives
        // "3".
        string keyStr = (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(key, (object)null))
          ? "" : key.ToString();

        return this.@this.keyToNavF.Invoke(new Tuple<string, FSharpFunc<ViewMessage, Unit>>(keyStr, this.@this.postVMsg));
      }
    }
  }
}
