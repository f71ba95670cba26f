/*
 * Wraps UI prompt flows as F# async closures and defines the PByTick union with its equality,
 * hashing and ordering. Each flow class is an FSharpFunc<Unit, FSharpAsync<Unit>>. The outer flows
 * post a VMDoIfNoTopmostPopup view message that carries a delayed inner step, so the view decides
 * whether that step runs. The inner step posts a VMShowAsTopmostPopup message with a view model
 * built around the caller's TaskCompletionSource<int>. The trade-password and forced-notice flows
 * read view-model factories from shared static options on ModelCommonUtil and only log an error
 * when those are unset. PByTick numbers its three cases 0, 1 and 2, and that number orders values
 * of different cases before same-case comparison is handed off.
 */
using System.Collections;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class NotReadDocAlertFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Chains the confirm dialog's bool answer into OpenUrlIfConfirmed, which holds url,
            /// and MakeAsync joins the two into one async that the caller runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<bool> confirm = ModelCommonUtil.showNotReadDocConfirm();
                FSharpFunc<bool, FSharpAsync<Unit>> openUrl = new OpenUrlIfConfirmed(url);
                return AsyncPrimitives.MakeAsync<Unit>(new ContinueConfirmUrlAsync(confirm, openUrl));
            }
        }

        internal sealed class TopmostVMPopupAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The same task source is handed to the factory, so the built view model and whoever
            /// created this closure share one TaskCompletionSource.
            /// </summary>
            public TaskCompletionSource<int> tSrc;
            public System.Func<TaskCompletionSource<int>, ViewModelBase> ViewModelFactory;

            internal TopmostVMPopupAction(TaskCompletionSource<int> tSrc, System.Func<TaskCompletionSource<int>, ViewModelBase> viewModelFactory)
            {
                this.tSrc = tSrc;
                this.ViewModelFactory = viewModelFactory;
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                // The three flags here are true, true, true. ForceNotifyVMPopup posts the same
                // message with the second flag false, and SetPasswordTradeVMPopup posts it with
                // the first flag false.
                GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMShowAsTopmostPopup(ViewModelFactory.Invoke(tSrc), true, true, true, null));
                // Zero is an async that completes at once with unit. The popup is only posted and
                // never awaited here, so this async finishing says nothing about the user's
                // answer.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Hand-built form of an F# do! step: it runs computation, then passes its unit result to
        /// binder, which supplies the next async. TradePassSetupPrompt uses it to run the alert
        /// before the popup.
        /// </summary>
        internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind chains through the activation context ctxt, so binder is called only after
                // computation completes normally.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class TradePassSetupPrompt : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;
            public System.Func<TaskCompletionSource<int>, ViewModelBase> ViewModelFactory;

            internal TradePassSetupPrompt(TaskCompletionSource<int> tSrc, System.Func<TaskCompletionSource<int>, ViewModelBase> viewModelFactory)
            {
                this.tSrc = tSrc;
                this.ViewModelFactory = viewModelFactory;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The message is the ExecPassStr label followed by Japanese text asking the user
                // to set it up.
                string msg = Environment.ExecPassStr + "の設定を行ってください";
                FSharpAsync<Unit> alert = ViewInteraction.showAlert(msg, "OK");
                FSharpFunc<Unit, FSharpAsync<Unit>> showPopup = new TopmostVMPopupAction(tSrc, ViewModelFactory);
                // The alert runs first, and the popup step starts only after the alert async has
                // finished, because AsyncBindStep binds the popup to the alert's completion.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindStep(alert, showPopup));
            }
        }

        internal sealed class SetTradePassSsoFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal SetTradePassSsoFlow(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // FSharpOption None is represented as null, so this null test is the Some/None
                // check, and Value is read only after it passes.
                FSharpOption<System.Func<TaskCompletionSource<int>, ViewModelBase>> vmFOpt = ModelCommonUtil.setTradePassVMFOpt;
                if (vmFOpt != null)
                {
                    System.Func<TaskCompletionSource<int>, ViewModelBase> vmF = vmFOpt.Value;
                    // Delay wraps TradePassSetupPrompt so that its Invoke, alert included, runs
                    // only when the posted async is started, not at the moment it is posted.
                    GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMDoIfNoTopmostPopup(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new TradePassSetupPrompt(tSrc, vmF))));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // When no factory is set, the prompt is skipped and only an error is logged. tSrc
                // is left untouched, so this path never completes the task.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, "setTradepassVMFOpt is None");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class SetPasswordTradeVMPopup : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal SetPasswordTradeVMPopup(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Unlike the factory-based popups, this one builds SetPasswordTradeVM straight
                // from tSrc, so it needs no static option and has no None branch.
                GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMShowAsTopmostPopup(new SetPasswordTradeVM(tSrc), false, true, true, null));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class SetTradePassFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal SetTradePassFlow(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Uses the same deferral pattern as SetTradePassSsoFlow, but shows no alert before
                // the popup.
                GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMDoIfNoTopmostPopup(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetPasswordTradeVMPopup(tSrc))));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class ForceNotifyVMPopup : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;
            public System.Func<TaskCompletionSource<int>, ViewModelBase> ViewModelFactory;

            internal ForceNotifyVMPopup(TaskCompletionSource<int> tSrc, System.Func<TaskCompletionSource<int>, ViewModelBase> viewModelFactory)
            {
                this.tSrc = tSrc;
                this.ViewModelFactory = viewModelFactory;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The second flag is false here; that is the only flag that differs from
                // TopmostVMPopupAction.
                GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMShowAsTopmostPopup(ViewModelFactory.Invoke(tSrc), true, false, true, null));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class ForceNotifyFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal ForceNotifyFlow(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The option is read at invocation time, so a factory assigned after this closure
                // was built is still picked up.
                FSharpOption<System.Func<TaskCompletionSource<int>, ViewModelBase>> vmFOpt = ModelCommonUtil.forceNotifyVMFOpt;
                if (vmFOpt != null)
                {
                    System.Func<TaskCompletionSource<int>, ViewModelBase> vmF = vmFOpt.Value;
                    GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMDoIfNoTopmostPopup(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ForceNotifyVMPopup(tSrc, vmF))));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, "forceNotifyVMFOpt is None");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// 取引所ごとのコード変換
        internal static class CommodityPassThrough
        {
            /// <summary>
            /// Ignores the Commodity and returns req unchanged; for example, Invoke(c, "X") yields
            /// "X" for every c.
            /// </summary>
            internal static string Invoke(Commodity _arg1, string req)
            {
                return req;
            }
        }

        /// 取引所ごとのコード変換
        internal static class SecurityPassThrough
        {
            /// <summary>
            /// Same identity mapping as CommodityPassThrough, here taking a SecT.
            /// </summary>
            internal static string Invoke(SecT _arg1, string req)
            {
                return req;
            }
        }

        [System.Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract partial class PByTick : System.IEquatable<PByTick>, IStructuralEquatable, System.IComparable<PByTick>, System.IComparable, IStructuralComparable
        {
            /// <summary>
            /// Internal, so only types in this assembly can derive from PByTick; the New* factories
            /// below are the public way to build values.
            /// </summary>
            internal PByTick()
            {
            }

            public static PByTick NewPBTPrice(decimal item)
            {
                return new PBTPrice(item);
            }

            public bool IsPBTPrice
            {
                get { return this is PBTPrice; }
            }

            public static PByTick NewPBTLT(decimal _price, int _tick)
            {
                return new LessThanTick(_price, _tick);
            }

            public bool IsPBTLT
            {
                get { return this is LessThanTick; }
            }

            public static PByTick NewPBTGT(decimal _price, int _tick)
            {
                return new GreaterThanTick(_price, _tick);
            }

            public bool IsPBTGT
            {
                get { return this is GreaterThanTick; }
            }

            /// <summary>
            /// Maps PBTPrice to 0, LessThanTick to 1 and GreaterThanTick to 2. CompareTo and Equals
            /// read this number, and GetHashCode uses the same numbers as its seeds.
            /// </summary>
            public int Tag
            {
                get
                {
                    if (this is GreaterThanTick)
                    {
                        return 2;
                    }
                    if (this is LessThanTick)
                    {
                        return 1;
                    }
                    // Any instance that is neither of the other two cases counts as PBTPrice,
                    // which matches the casts in Equals and GetHashCode.
                    return 0;
                }
            }

            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PByTick, string>>(
                    new PrintfFormat<FSharpFunc<PByTick, string>, Unit, string, string, PByTick>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Same F# structured printing as __DebugDisplay, but without the 0.8 setting in the
            /// format.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PByTick, string>>(
                    new PrintfFormat<FSharpFunc<PByTick, string>, Unit, string, string, PByTick>("%+A")).Invoke(this);
            }

            /// <summary>
            /// A null argument gives 1, so null sorts below every value. Values of different cases
            /// order by the difference of their tags: a PBTPrice against a GreaterThanTick gives 0
            /// - 2 = -2, so prices come first, then LessThanTick, then GreaterThanTick. Values of
            /// the same case go to ComparePByTickWithPrice.
            /// </summary>
            public int CompareTo(PByTick obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                int thisTag = Tag;
                int objTag = obj.Tag;
                if (thisTag == objTag)
                {
                    return ModelCommonUtil.ComparePByTickWithPrice(this, obj, null);
                }
                return thisTag - objTag;
            }

            public int CompareTo(object obj)
            {
                // A null argument casts to null and returns 1; an argument that is not a PByTick
                // makes the cast throw InvalidCastException.
                return CompareTo((PByTick)obj);
            }

            /// <summary>
            /// This is the structural comparison path. It keeps the same null, cast and tag rules,
            /// but sends values of the same case to ComparePByTickOrdered instead of
            /// ComparePByTickWithPrice.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                PByTick other = (PByTick)obj;
                if (other == null)
                {
                    return 1;
                }
                int thisTag = Tag;
                int otherTag = other.Tag;
                if (thisTag == otherTag)
                {
                    return ModelCommonUtil.ComparePByTickOrdered(this, other, null);
                }
                return thisTag - otherTag;
            }

            /// <summary>
            /// The hash starts from the case number and folds in each field as golden + (field +
            /// ((hash &lt;&lt; 6) + (hash &gt;&gt; 2))). For a LessThanTick with _tick 3, the first
            /// step is golden + (3 + (64 + 0)), and the price hash is then mixed into that result
            /// the same way. Tick is mixed before price.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                const int golden = -1640531527;
                int hash;
                LessThanTick lessThan = this as LessThanTick;
                if (lessThan != null)
                {
                    hash = 1;
                    hash = golden + (lessThan._tick + ((hash << 6) + (hash >> 2)));
                    hash = golden + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, lessThan._price) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                GreaterThanTick greaterThan = this as GreaterThanTick;
                if (greaterThan != null)
                {
                    hash = 2;
                    hash = golden + (greaterThan._tick + ((hash << 6) + (hash >> 2)));
                    hash = golden + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, greaterThan._price) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                // Reached only for PBTPrice, whose single item field is mixed once, starting from
                // seed 0.
                PBTPrice price = (PBTPrice)this;
                hash = 0;
                hash = golden + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, price.item) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                // Passes F#'s generic equality comparer, so the plain hash always equals the
                // structural hash taken with that comparer.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Hands off to the typed Equals; an obj that is not a PByTick becomes null there
                // and yields false.
                return Equals(obj as PByTick);
            }

            public bool Equals(PByTick obj)
            {
                if (obj == null)
                {
                    return false;
                }
                // Once the tags match, both values are the same case, so the casts below cannot
                // fail.
                if (Tag != obj.Tag)
                {
                    return false;
                }
                LessThanTick lessThan = this as LessThanTick;
                if (lessThan != null)
                {
                    LessThanTick otherLessThan = (LessThanTick)obj;
                    // decimal == compares numeric value, so prices 1.0m and 1.00m with the same
                    // tick count as equal.
                    return lessThan._price == otherLessThan._price && lessThan._tick == otherLessThan._tick;
                }
                GreaterThanTick greaterThan = this as GreaterThanTick;
                if (greaterThan != null)
                {
                    GreaterThanTick otherGreaterThan = (GreaterThanTick)obj;
                    return greaterThan._price == otherGreaterThan._price && greaterThan._tick == otherGreaterThan._tick;
                }
                PBTPrice price = (PBTPrice)this;
                PBTPrice otherPrice = (PBTPrice)obj;
                return price.item == otherPrice.item;
            }

            public sealed override bool Equals(object obj)
            {
                // Both null and objects that are not a PByTick give false.
                PByTick other = obj as PByTick;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }
    }
}
