/*
 * Supplies the fixed choice lists for settings selectors and the small function objects that view
 * models hand out as callbacks, confirmation steps and predicates. SelectorOptions builds its
 * lists once, in a static constructor, and pairs each display label with the value that is stored
 * when that label is picked. The function objects in SyncHandlers and SymbolNames keep a reference
 * to a view model, or to a callback, and call one of its members when invoked. The confirmation
 * starters obtain an F# async dialog result and bind it to a continuation, which syncs only on a
 * true answer. Each unit-returning Invoke returns null, because F# represents the unit value as
 * null at runtime.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    /// <summary>
    /// Holds the label/value pairs that the settings selectors show, in display order.
    /// </summary>
    internal static class SelectorOptions
    {
        /// <summary>
        /// Options for an interval in seconds, where a None value stands for the entry with no
        /// interval.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, FSharpOption<int>>> IntervalOptions;

        /// <summary>
        /// Maps each save-mode label to its PassSaveMode case, with three entries.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, PassSaveMode>> PassSaveModeOptions;

        /// <summary>
        /// Pairs the two SeidoIppan cases with their labels.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, SeidoIppan>> SeidoIppanOptions;

        /// <summary>
        /// Sort orders for closing positions, from oldest and newest date to highest and lowest
        /// profit.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>> ClosePosSortOptions;

        /// <summary>
        /// Stays null after type initialization and must be assigned before any code invokes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static Func<SettingUtil.SettingMenuPrm, SettingUtil.SectionVM[]> SectionBuilder;

        /// <summary>
        /// Starts at 0, and nothing in this class changes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int LastIndex;

        /// <summary>
        /// F# lists are immutable and built with Cons, so each list is assembled from its tail back
        /// to its head, and the resulting order matches the order written.
        /// </summary>
        static SelectorOptions()
        {
            // The head entry holds a null FSharpOption, which is F#'s None, so it means no
            // interval. The seconds 1, 3, 5, 10, 15, 30 and 60 are each turned into a label/option
            // tuple by SecondsOptionFactory, which keeps the list in ascending order behind that
            // head.
            IntervalOptions = Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, FSharpOption<int>>>.Cons(new global::System.Tuple<string, FSharpOption<int>>("なし", (FSharpOption<int>)null), Microsoft.FSharp.Collections.ListModule.Map<int, global::System.Tuple<string, FSharpOption<int>>>((Microsoft.FSharp.Core.FSharpFunc<int, global::System.Tuple<string, FSharpOption<int>>>)new SettingUtil.SecondsOptionFactory(), Microsoft.FSharp.Collections.FSharpList<int>.Cons(1, Microsoft.FSharp.Collections.FSharpList<int>.Cons(3, Microsoft.FSharp.Collections.FSharpList<int>.Cons(5, Microsoft.FSharp.Collections.FSharpList<int>.Cons(10, Microsoft.FSharp.Collections.FSharpList<int>.Cons(15, Microsoft.FSharp.Collections.FSharpList<int>.Cons(30, Microsoft.FSharp.Collections.FSharpList<int>.Cons(60, Microsoft.FSharp.Collections.FSharpList<int>.Empty)))))))));
            PassSaveModeOptions = Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, PassSaveMode>>.Cons(new global::System.Tuple<string, PassSaveMode>("常に保存", PassSaveMode.PSEver), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, PassSaveMode>>.Cons(new global::System.Tuple<string, PassSaveMode>("アプリ終了まで", PassSaveMode.PSUntilAppClose), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, PassSaveMode>>.Cons(new global::System.Tuple<string, PassSaveMode>("OFF", PassSaveMode.PSOff), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, PassSaveMode>>.Empty)));
            SeidoIppanOptions = Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, SeidoIppan>>.Cons(new global::System.Tuple<string, SeidoIppan>("制度", SeidoIppan.Seido), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, SeidoIppan>>.Cons(new global::System.Tuple<string, SeidoIppan>("一般", SeidoIppan.Ippan), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, SeidoIppan>>.Empty));
            ClosePosSortOptions = Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>>.Cons(new global::System.Tuple<string, ClosePosT>("古い順", ClosePosT.DateOld), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>>.Cons(new global::System.Tuple<string, ClosePosT>("新しい順", ClosePosT.DateNew), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>>.Cons(new global::System.Tuple<string, ClosePosT>("益順", ClosePosT.ProfitHigh), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>>.Cons(new global::System.Tuple<string, ClosePosT>("損順", ClosePosT.ProfitLow), Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, ClosePosT>>.Empty))));
            // Explicitly left unset, so code that reads SectionBuilder must handle null until
            // something assigns a builder.
            SectionBuilder = null;
            LastIndex = 0;
        }
    }
    internal static partial class SyncHandlers
    {
        [Serializable]
        internal sealed class KbImportByHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            /// <summary>
            /// The unit argument is ignored, and the call only forwards to the view model's
            /// import-by routine.
            /// </summary>
            public override Unit Invoke(Unit a)
            {
                @this._doImptBy();
                return null;
            }
        }

        [Serializable]
        internal sealed class KbDontImportHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            public override Unit Invoke(Unit a)
            {
                @this._dontImpt();
                return null;
            }
        }

        [Serializable]
        internal sealed class KbCompareWithSetFHandler : FSharpFunc<Unit, Unit>
        {
            internal KbCompareWithSetFHandler(SymbolListKBSyncVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.compWithSetF();
                return null;
            }
        }

        /// <summary>
        /// Does the same as KbCompareWithSetFHandler. It is a separate type, so it can be handed to
        /// a different caller as its own function object.
        /// </summary>
        [Serializable]
        internal sealed class KbCompareWithSetFAltHandler : FSharpFunc<Unit, Unit>
        {
            internal KbCompareWithSetFAltHandler(SymbolListKBSyncVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.compWithSetF();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class KbConfirmContinuation : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            internal KbConfirmContinuation(SymbolListKBSyncVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Receives the user's answer from the confirmation dialog. Only true triggers the
            /// sync. Both branches return the builder's Zero, an async that finishes with unit, so
            /// the caller always gets back a runnable async whatever the answer.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(bool _arg1)
            {
                if (_arg1)
                {
                    @this.SyncKabuBToKabuS();
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Adapts a bool-producing async and a continuation into the form that
        /// AsyncPrimitives.MakeAsync expects. When started, it runs computation and feeds the
        /// result to binder.
        /// </summary>
        [Serializable]
        internal sealed class KbConfirmBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<bool> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal KbConfirmBind(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs the stored computation under the caller's activation context, then passes
            /// its bool to binder and continues with the async that binder returns.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class KbConfirmAsyncStarter : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal KbConfirmAsyncStarter(SymbolListKBSyncVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKBSyncVM @this;

            /// <summary>
            /// Calling Invoke only builds the async: the confirmation result is wired to
            /// KbConfirmContinuation, and SyncKabuBToKabuS can run only after the async is started
            /// and the dialog yields true. Every call builds a new async, so running it twice
            /// prompts twice.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<bool> x = ViewInteraction.showConfirm("端末からPC版kabuステーションへの同期設定をしている場合は、カブボードからインポートした銘柄リストがPC版kabuステーションへも同期されます。\r\n続けますか？", "OK", "キャンセル");
                FSharpFunc<bool, FSharpAsync<Unit>> binder = new KbConfirmContinuation(@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new KbConfirmBind(x, binder));
            }
        }

        [Serializable]
        internal sealed class KsImportHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            public override Unit Invoke(Unit a)
            {
                @this._doFromKS();
                return null;
            }
        }

        /// <summary>
        /// Forwards to the export routine of the same selector view model.
        /// </summary>
        [Serializable]
        internal sealed class KsExportHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            public override Unit Invoke(Unit a)
            {
                @this._doToKS();
                return null;
            }
        }

        /// <summary>
        /// Forwards to the routine that goes from KB to KS. It is built in the same way as the two
        /// handlers above.
        /// </summary>
        [Serializable]
        internal sealed class KsFromKbHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            public override Unit Invoke(Unit a)
            {
                @this._doFromKBToKS();
                return null;
            }
        }

        /// <summary>
        /// Handlers A, B and C each call compWithSetF on the selector. They are kept as distinct
        /// types, and C is the one passed to SyncFrom below.
        /// </summary>
        [Serializable]
        internal sealed class KsCompareHandlerA : FSharpFunc<Unit, Unit>
        {
            internal KsCompareHandlerA(SymbolListKSSyncSelectorVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.compWithSetF();
                return null;
            }
        }

        [Serializable]
        internal sealed class KsCompareHandlerB : FSharpFunc<Unit, Unit>
        {
            internal KsCompareHandlerB(SymbolListKSSyncSelectorVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.compWithSetF();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class KsCompareHandlerC : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            internal KsCompareHandlerC(SymbolListKSSyncSelectorVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit a)
            {
                @this.compWithSetF();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class KsSyncFromContinuation : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            internal KsSyncFromContinuation(SymbolListKSSyncSelectorVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// On true, the sync manager syncs from KabuB to KabuS and is given KsCompareHandlerC
            /// as its callback, so compWithSetF runs through that handler. On false nothing is
            /// synced, and an empty async is returned.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(bool _arg1)
            {
                if (_arg1)
                {
                    @this._slMgr.SyncFrom(SLSyncT.KabuBtoKabuS, new KsCompareHandlerC(@this));
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Plays the same role as KbConfirmBind, but for the KS selector's confirmation flow.
        /// </summary>
        [Serializable]
        internal sealed class KsSyncBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<bool> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal KsSyncBind(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class KsSyncConfirmStarter : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal KsSyncConfirmStarter(SymbolListKSSyncSelectorVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncSelectorVM @this;

            /// <summary>
            /// Shows the same prompt text as the KB starter, but on confirmation it goes through
            /// the sync manager instead of calling a sync method on the view model directly.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<bool> x = ViewInteraction.showConfirm("端末からPC版kabuステーションへの同期設定をしている場合は、カブボードからインポートした銘柄リストがPC版kabuステーションへも同期されます。\r\n続けますか？", "OK", "キャンセル");
                FSharpFunc<bool, FSharpAsync<Unit>> binder = new KsSyncFromContinuation(@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new KsSyncBind(x, binder));
            }
        }

        [Serializable]
        internal sealed class KbSyncHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.doSync();
                return null;
            }
        }

        [Serializable]
        internal sealed class KbSkipSyncHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListKSSyncVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.dontSync();
                return null;
            }
        }
    }
    internal static class SymbolNames
    {
        /// <summary>
        /// Returns the "SymbolName" value, falling back to "Name" when that value is null or empty.
        /// For example, SymbolName "" with Name "X" yields "X". The first lookup goes through the
        /// IKVOwner interface, while the fallback uses kvo.KeyValues directly.
        /// </summary>
        internal static string GetSymbolName(KVOwner kvo)
        {
            string text = ((IKVOwner)kvo).KeyValues["SymbolName"];
            if (String.IsNullOrEmpty(text))
            {
                return kvo.KeyValues["Name"];
            }
            return text;
        }

        /// <summary>
        /// Binds a sender to a view message, so a view model can pass this object wherever a
        /// ViewMessage callback is expected.
        /// </summary>
        [Serializable]
        internal sealed class ToggleMessageForwarder : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM sender;

            [DebuggerNonUserCode]
            internal ToggleMessageForwarder(SymbolListToggleBtnVM sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Posts the message through GlobalDef.postVMsg with the stored sender as the origin.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SymbolListToggleBtnVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Adapts a callback that takes only a bool into one that takes an (item, bool) pair. The
        /// item is ignored, and only the bool reaches setIsRegisted.
        /// </summary>
        [Serializable]
        internal sealed class RegisterResultHandler : FSharpFunc<Tuple<SymbolList.SymbolListItem, bool>, Unit>
        {
            public FSharpFunc<bool, Unit> setIsRegisted;

            [DebuggerNonUserCode]
            internal RegisterResultHandler(FSharpFunc<bool, Unit> setIsRegisted)
            {
                this.setIsRegisted = setIsRegisted;
            }

            public override Unit Invoke(Tuple<SymbolList.SymbolListItem, bool> tupledArg)
            {
                SymbolList.SymbolListItem item = tupledArg.Item1;
                bool item2 = tupledArg.Item2;
                return setIsRegisted.Invoke(item2);
            }
        }

        [Serializable]
        internal sealed class TicketMatchPredicate : FSharpFunc<Tuple<SymbolList.SymbolListItem, bool>, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM @this;

            /// <summary>
            /// Matches a pair whose item's Ticket equals the view model's current _ticket. Equality
            /// uses F#'s generic equality comparer, so it is structural for F# types, not a
            /// reference check. The bool in the pair plays no part.
            /// </summary>
            public override bool Invoke(Tuple<SymbolList.SymbolListItem, bool> tupledArg)
            {
                SymbolList.SymbolListItem item = tupledArg.Item1;
                Ticket obj = item.Ticket;
                Ticket rhs = @this._ticket;
                return obj.Equals((object)rhs, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Ignores its object argument and toggles the view model, so it fits a command-style
        /// callback that receives a parameter.
        /// </summary>
        [Serializable]
        internal sealed class ToggleInvoker : FSharpFunc<object, Unit>
        {
            public SymbolListToggleBtnVM @this;

            public override Unit Invoke(object _arg2)
            {
                @this.toggle();
                return null;
            }
        }

        [Serializable]
        internal sealed class TicketEqualsPredicate : FSharpFunc<SymbolList.SymbolListItem, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM @this;

            /// <summary>
            /// Applies the same ticket equality as TicketMatchPredicate, but to a bare list item
            /// instead of an (item, bool) pair.
            /// </summary>
            public override bool Invoke(SymbolList.SymbolListItem x)
            {
                Ticket obj = x.Ticket;
                Ticket rhs = @this._ticket;
                return obj.Equals((object)rhs, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// A no-op callback that returns unit. It is used as the OK action of the favourite-added
        /// alert, so closing that alert triggers nothing more.
        /// </summary>
        [Serializable]
        internal sealed class EmptyUnitHandlerA : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal EmptyUnitHandlerA()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class FavoriteAddedAlert : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM @this;

            /// <summary>
            /// Posts an alert through the view model's postVMsg function. The alert has one OK
            /// button, whose action does nothing.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                return @this.postVMsg.Invoke(ViewMessage.NewVMAlert("お気に入りに登録しました", "OK", new EmptyUnitHandlerA()));
            }
        }

        /// <summary>
        /// Another no-op callback, used as the OK action of the limit-exceeded alert.
        /// </summary>
        [Serializable]
        internal sealed class EmptyUnitHandlerB : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal EmptyUnitHandlerB()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class LimitExceededAlert : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM @this;

            /// <summary>
            /// Builds the same kind of alert as FavoriteAddedAlert, but with the message for going
            /// over the registration limit.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                return @this.postVMsg.Invoke(ViewMessage.NewVMAlert("登録できる上限を超えています。", "OK", new EmptyUnitHandlerB()));
            }
        }

        /// <summary>
        /// The no-op callbacks C and D are passed as SymbolRemove's two callbacks, so nothing is
        /// done with either outcome of the removal.
        /// </summary>
        [Serializable]
        internal sealed class EmptyUnitHandlerC : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal EmptyUnitHandlerC()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class EmptyUnitHandlerD : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal EmptyUnitHandlerD()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class RemoveItemAction : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolListToggleBtnVM @this;

            public SymbolList.SymbolListItem slItem;

            /// <summary>
            /// Removes slItem from the sheet that the view model's _sheetNo selects, through the
            /// view model's symbol list manager.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                @this._slMgr.SymbolRemove(@this._sheetNo, slItem, new EmptyUnitHandlerC(), new EmptyUnitHandlerD());
                return null;
            }
        }
    }
}
