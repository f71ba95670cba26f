/*
 * Holds the callbacks behind a symbol-list sheet editor, each written as an F# function object
 * that keeps a reference to its SymbolListSheetEditVM and acts on that view model's shared state.
 * Most of them route user actions into view messages through the view model's postVMsg, or edit
 * the observable _symbolList in place. Saving the sheet checks the name, and each rejected name
 * gets an alert whose callback clears the _updatingSub flag. A valid name sends a snapshot of the
 * items to the manager, and the popup closes only from its completion callback. The remaining
 * helpers hook collection-change events and main-thread dispatch to recompute enable flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace Trading.Orders
{
    internal static partial class SymbolListSheetHandlers
    {
        /// <summary>
        /// Wraps GlobalDef.postVMsg with the sheet view model fixed as sender, so callers only need
        /// to supply the message.
        /// </summary>
        internal sealed class SheetEditMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            public SymbolListSheetEditVM sender;

            internal SheetEditMessagePoster(SymbolListSheetEditVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                // F# represents the Unit value as null, so returning null is the normal result for
                // every Unit-returning Invoke here.
                return null;
            }
        }

        internal sealed class ClosePopupHandler : FSharpFunc<object, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            /// <summary>
            /// The argument is ignored, so any command parameter simply closes the popup.
            /// </summary>
            public override Unit Invoke(object ignored)
            {
                return viewModel.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        internal sealed partial class ClearUpdatingFlagAfterInvalidName : FSharpFunc<Unit, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            internal ClearUpdatingFlagAfterInvalidName(SymbolListSheetEditVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// Handed to the invalid-character alert as its callback, so the updating flag is reset
            /// only through the alert rather than when the check fails.
            /// </summary>
            public override Unit Invoke(Unit ignored)
            {
                viewModel._updatingSub.Value = false;
                return null;
            }
        }

        internal sealed partial class ClearUpdatingFlagAfterLengthAlert : FSharpFunc<Unit, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            internal ClearUpdatingFlagAfterLengthAlert(SymbolListSheetEditVM viewModel)
            {
                this.viewModel = viewModel;
            }

            public override Unit Invoke(Unit ignored)
            {
                viewModel._updatingSub.Value = false;
                return null;
            }
        }

        internal sealed partial class ClearUpdatingFlagAfterEmptyAlert : FSharpFunc<Unit, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            internal ClearUpdatingFlagAfterEmptyAlert(SymbolListSheetEditVM viewModel)
            {
                this.viewModel = viewModel;
            }

            public override Unit Invoke(Unit ignored)
            {
                viewModel._updatingSub.Value = false;
                return null;
            }
        }

        internal sealed partial class CloseAfterConfirm : FSharpFunc<Unit, Unit>
        {
            public SymbolListSheetEditVM viewModel;
            public FSharpFunc<Unit, Unit> compF;

            internal CloseAfterConfirm(SymbolListSheetEditVM viewModel, FSharpFunc<Unit, Unit> compF)
            {
                this.viewModel = viewModel;
                this.compF = compF;
            }

            /// <summary>
            /// The caller's completion runs first, and only then is the popup closed, so compF
            /// still sees the editor open.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                compF.Invoke(null);
                return viewModel.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        /// <summary>
        /// Used with Seq.map so that SeqModule.ToList copies the live collection into an F# list,
        /// while the items themselves stay the same references.
        /// </summary>
        internal sealed class IdentityItemMapper : FSharpFunc<SymbolList.SymbolListItem, SymbolList.SymbolListItem>
        {
            internal IdentityItemMapper()
            {
            }

            public override SymbolList.SymbolListItem Invoke(SymbolList.SymbolListItem x)
            {
                return x;
            }
        }

        internal sealed class SheetNameValidator : FSharpFunc<object, Unit>
        {
            public SymbolListSheetEditVM viewModel;
            public FSharpFunc<Unit, Unit> compF;
            public FSharpRef<SymbolListSheetEditVM> selfRef;
            public SymbolList.ISymbolListMgr _slMgr;

            /// <summary>
            /// The checks run in a fixed order and the first failure returns after posting its
            /// alert, so only one alert is shown per attempt. For example, a 20-character name that
            /// also contains a forbidden character gets only the character alert.
            /// </summary>
            public override Unit Invoke(object ignored)
            {
                var forbiddenChars = new Regex("^.*[\\¥!\\\\$\"%'()\\[\\]<>{}=@?^|~,;:/]+.*$");
                // The name is read from the object that selfRef holds at call time, not from
                // viewModel, so the two must refer to the same editor.
                string sheetName = LanguagePrimitives.IntrinsicFunctions.CheckThis(selfRef.contents).Name;

                if (forbiddenChars.IsMatch(sheetName))
                {
                    return viewModel.postVMsg.Invoke(ViewMessage.NewVMAlert("入力したシート名に不正文字が含まれています。", "OK", new ClearUpdatingFlagAfterInvalidName(viewModel)));
                }
                // The limit is strict: a 16-character name passes and 17 characters fails. The
                // length counts the untrimmed name, so spaces at either end count toward the
                // limit.
                if (16 < sheetName.Length)
                {
                    return viewModel.postVMsg.Invoke(ViewMessage.NewVMAlert("16文字を超えるシート名は登録できません。", "OK", new ClearUpdatingFlagAfterLengthAlert(viewModel)));
                }
                // Trimming comes only at this step, so a name of only spaces passes both earlier
                // checks and is rejected here. The trimmed form is never saved, and surrounding
                // spaces reach UpdateSheet unchanged.
                if (string.Equals(sheetName.Trim(), string.Empty))
                {
                    return viewModel.postVMsg.Invoke(ViewMessage.NewVMAlert("シート名を空にすることはできません。", "OK", new ClearUpdatingFlagAfterEmptyAlert(viewModel)));
                }

                var onUpdated = new CloseAfterConfirm(viewModel, compF);
                var items = SeqModule.ToList(SeqModule.Map<SymbolList.SymbolListItem, SymbolList.SymbolListItem>(new IdentityItemMapper(), viewModel._symbolList));
                // The list is built before the call, so edits made to _symbolList while the update
                // is pending do not change which items are sent. The popup closes only when the
                // manager invokes onUpdated.
                _slMgr.UpdateSheet(viewModel.sheetCode, sheetName, items, onUpdated);
                return null;
            }
        }

        internal sealed class MoveItemHandler : FSharpFunc<object, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(object fromTo)
            {
                // The parameter must box a Tuple<int, int> of (from, to), or the unbox throws. For
                // example, (0, 2) moves the first item to the third position and shifts the two
                // items after it up by one.
                Tuple<int, int> move = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Tuple<int, int>>(fromTo);
                viewModel._symbolList.Move(move.Item1, move.Item2);
                return null;
            }
        }

        internal sealed class RemoveItemHandler : FSharpFunc<object, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(object ind)
            {
                // The parameter must be a boxed int, and ObservableCollection.RemoveAt throws for
                // an index outside 0 to Count-1.
                viewModel._symbolList.RemoveAt((int)ind);
                return null;
            }
        }

        internal sealed partial class RegisterListHandler : FSharpFunc<IEnumerable<SymbolList.SymbolListItem>, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            internal RegisterListHandler(SymbolListSheetEditVM viewModel)
            {
                this.viewModel = viewModel;
            }

            /// <summary>
            /// Passes the items chosen in the add popup straight to registerF. Adding them to the
            /// sheet is left to that function.
            /// </summary>
            public override Unit Invoke(IEnumerable<SymbolList.SymbolListItem> lst)
            {
                viewModel.registerF(lst);
                return null;
            }
        }

        internal sealed class ShowAddPopupHandler : FSharpFunc<Unit, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(Unit ignored)
            {
                // The add view model receives the current item count, so it knows how many items
                // the sheet already holds when it opens.
                return viewModel.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new SymbolListItemAddVM(viewModel.sheetCode, viewModel._symbolList.Count, new RegisterListHandler(viewModel))));
            }
        }

        internal sealed class CanEditNameUpdater : FSharpFunc<User, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            /// <summary>
            /// The user argument is ignored. Any change of user simply re-evaluates canEditName and
            /// pushes the result into _canEditNameSub.
            /// </summary>
            public override Unit Invoke(User user)
            {
                viewModel._canEditNameSub.Value = viewModel.canEditName();
                return null;
            }
        }

        internal sealed class MainThreadDispatcher : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            internal MainThreadDispatcher()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                // Defers f to the main thread with beginInvokeOnMainThread instead of running it
                // inline, so it runs later, not before Invoke returns.
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        internal sealed class CollectionChangedSubscriber : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            public ObservableCollection<SymbolList.SymbolListItem> eventTarget;

            internal CollectionChangedSubscriber(ObservableCollection<SymbolList.SymbolListItem> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            /// <summary>
            /// The delegate added here can only be removed later by passing the same instance to
            /// CollectionChangedUnsubscriber.
            /// </summary>
            public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
            {
                eventTarget.CollectionChanged += eventDelegate;
                return null;
            }
        }

        internal sealed class CollectionChangedUnsubscriber : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            public ObservableCollection<SymbolList.SymbolListItem> eventTarget;

            internal CollectionChangedUnsubscriber(ObservableCollection<SymbolList.SymbolListItem> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
            {
                eventTarget.CollectionChanged -= eventDelegate;
                return null;
            }
        }

        internal sealed class CollectionChangedCallbackAdapter
        {
            public FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;

            public CollectionChangedCallbackAdapter(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, NotifyCollectionChangedEventArgs delegateArg1)
            {
                // InvokeFast passes both arguments to the curried callback in one call, so the
                // delegate's (sender, args) pair reaches an F# function of the form sender -> args
                // -> unit.
                FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler>
        {
            internal CollectionChangedHandlerFactory()
            {
            }

            /// <summary>
            /// Each call builds a new adapter, so two calls with the same callback give delegates
            /// that do not compare equal. Keep the first handler if it must be removed later.
            /// </summary>
            public override NotifyCollectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
            {
                return new NotifyCollectionChangedEventHandler(new CollectionChangedCallbackAdapter(callback).Invoke);
            }
        }

        internal sealed class CanAddUpdater : FSharpFunc<NotifyCollectionChangedEventArgs, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(NotifyCollectionChangedEventArgs e)
            {
                // Runs on every kind of collection change, including add, remove, move and reset,
                // so the add button's enabled state follows canAdd after each edit.
                viewModel._showAddViewVM.EnableSub.Value = viewModel.canAdd();
                return null;
            }
        }

        internal sealed partial class AddItemRegistrationHandler : FSharpFunc<IEnumerable<SymbolList.SymbolListItem>, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            internal AddItemRegistrationHandler(SymbolListSheetEditVM viewModel)
            {
                this.viewModel = viewModel;
            }

            public override Unit Invoke(IEnumerable<SymbolList.SymbolListItem> lst)
            {
                viewModel.registerF(lst);
                return null;
            }
        }

        internal sealed class ShowAddViewHandler : FSharpFunc<object, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(object ignored)
            {
                // evtShowAddView fires before the popup message is posted, so its subscribers run
                // before the add view is shown.
                viewModel.evtShowAddView.Trigger(null);
                return viewModel.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new SymbolListItemAddVM(viewModel.sheetCode, viewModel._symbolList.Count, new AddItemRegistrationHandler(viewModel))));
            }
        }

        internal sealed class AddItemHandler : FSharpFunc<SymbolList.SymbolListItem, Unit>
        {
            public SymbolListSheetEditVM viewModel;

            public override Unit Invoke(SymbolList.SymbolListItem x)
            {
                // Appending raises CollectionChanged, which in turn drives CanAddUpdater if that
                // handler is subscribed.
                viewModel._symbolList.Add(x);
                return null;
            }
        }

        internal sealed class SetItemIndexHandler : OptimizedClosures.FSharpFunc<int, SymbolList.SymbolListItem, Unit>
        {
            internal SetItemIndexHandler()
            {
            }

            /// <summary>
            /// The two-argument closure takes the position and the item in one call and writes the
            /// position into the item itself. Items are changed in place, so every holder of the
            /// same item sees the new Index.
            /// </summary>
            public override Unit Invoke(int i, SymbolList.SymbolListItem item)
            {
                item.Index = i;
                return null;
            }
        }
    }
}
