/*
 * Builds a row of toggle buttons that share one selection value, and also holds small function
 * objects that a view model's bindings use. toChoiceBtnVMWithNone pairs each choice with a button
 * whose action switches the shared subject between that choice's value and a "none" value. A
 * handler on the subject's Changed event then recomputes each button's On flag from the current
 * value, so the lit buttons always follow the subject. The BindingHandlers classes wrap view-model
 * calls and subject/tuple projections as FSharpFunc objects so they can be passed where F#
 * functions are expected.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
namespace MELSALIN.Model
{
    public static class ViewHelper
    {
        /// <summary>
        /// Sets each button's On to whether its paired value structurally equals the subject's
        /// current value. If several entries share that value, all of them turn on. The Unit
        /// argument is ignored.
        /// </summary>
        internal static void ApplySelection<a>(MELSALIN.Common.CommonUtil.Subject<a> seleSub, FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs, Unit unitVar0)
        {
            ListModule.Iterate(new UpdateSelectedState<a>(seleSub), vmVs);
        }
        /// <summary>
        /// Returns the selection subject, starting at initV, and the buttons in the same order as
        /// nameVs. Example with values [A; B], noV = N, initV = A: the A button starts on; clicking
        /// A sets N and both buttons go off; clicking B then sets B and only B is on.
        /// </summary>
        public static Tuple<MELSALIN.Common.CommonUtil.Subject<a>, FSharpList<ModelCommonUtil.OPTBtnVM>> toChoiceBtnVMWithNone<a>(FSharpList<Tuple<ChoiceSType, a>> nameVs, a initV, a noV)
        {
            var seleSub = new MELSALIN.Common.CommonUtil.Subject<a>(initV);
            // Each toggle action captures seleSub, so clicks write the shared value directly.
            // Button state is updated only by the Changed handler attached below.
            var vmVs = ListModule.Map(new ChoiceToButton<a>(noV, seleSub), nameVs);
            FSharpFunc<a, Unit> onChanged = new RefreshButtons<a>(seleSub, vmVs);
            // Exposes seleSub.Changed as an F# event so an observer can be attached; subscribing
            // and unsubscribing go straight to that .NET event.
            var changed = RuntimeHelpers.CreateEvent<FSharpHandler<a>, a>(new SubscribeChanged<a>(seleSub), new UnsubscribeChanged<a>(seleSub), new HandlerFactory<a>());
            // onChanged ignores the value it receives and rereads seleSub.Value for every button.
            CommonExtensions.AddToObservable<a>(changed, onChanged);
            // The handler attached above runs only when Changed is raised. Without this first
            // pass, the buttons would not show initV until the first change.
            ApplySelection<a>(seleSub, vmVs, null);
            // Drops the paired values, since callers only need the button view models.
            return new Tuple<MELSALIN.Common.CommonUtil.Subject<a>, FSharpList<ModelCommonUtil.OPTBtnVM>>(seleSub, ListModule.Map(new ExtractButtonVM<a>(), vmVs));
        }
        /// <summary>
        /// Click action for one button: selecting an item that is already selected clears the
        /// selection back to the none value.
        /// </summary>
        [Serializable]
        internal sealed class ToggleSelection<a> : FSharpFunc<Unit, Unit>
        {
            public a NoValue;
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            public a ItemValue;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ToggleSelection(a noV, MELSALIN.Common.CommonUtil.Subject<a> seleSub, a v)
            {
                this.NoValue = noV;
                this.seleSub = seleSub;
                this.ItemValue = v;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                MELSALIN.Common.CommonUtil.Subject<a> seled = seleSub;
                a arg = seleSub.Value;
                // Structural equality decides the case. If the current value equals this item, it
                // becomes NoValue; otherwise it becomes ItemValue. Either assignment goes through
                // the subject, which is what drives the refresh.
                seled.Value = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(arg, ItemValue) ? NoValue : ItemValue;
                return null;
            }
        }
        /// <summary>
        /// Turns one (label, value) choice into a button paired with its value, keeping the value
        /// for later On comparisons.
        /// </summary>
        [Serializable]
        internal sealed class ChoiceToButton<a> : FSharpFunc<Tuple<ChoiceSType, a>, Tuple<ModelCommonUtil.OPTBtnVM, a>>
        {
            public a NoValue;
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ChoiceToButton(a noV, MELSALIN.Common.CommonUtil.Subject<a> seleSub)
            {
                this.NoValue = noV;
                this.seleSub = seleSub;
            }
            public override Tuple<ModelCommonUtil.OPTBtnVM, a> Invoke(Tuple<ChoiceSType, a> tupledArg)
            {
                var name = tupledArg.Item1;
                var v = tupledArg.Item2;
                // A Sub label reuses the caller's subject, so the caller can still change the
                // label text later. A string label is wrapped in a new subject that only this
                // button holds.
                var vm = new ModelCommonUtil.OPTBtnVM(name.IsSub ? ((ChoiceSType.Sub)name).item : new MELSALIN.Common.CommonUtil.Subject<string>(((ChoiceSType.StringCase)name).item), new ToggleSelection<a>(NoValue, seleSub, v));
                return new Tuple<ModelCommonUtil.OPTBtnVM, a>(vm, v);
            }
        }
        /// <summary>
        /// Changed-event observer that recomputes every button's On flag after the selection moves.
        /// </summary>
        [Serializable]
        internal sealed class RefreshButtons<a> : FSharpFunc<a, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            public FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> ButtonItems;
            [System.Diagnostics.DebuggerNonUserCode]
            internal RefreshButtons(MELSALIN.Common.CommonUtil.Subject<a> seleSub, FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs)
            {
                this.seleSub = seleSub;
                this.ButtonItems = vmVs;
            }
            public override Unit Invoke(a _arg1)
            {
                // The incoming value is not used; ApplySelection reads the subject itself.
                ViewHelper.ApplySelection<a>(seleSub, ButtonItems, null);
                return null;
            }
        }
        /// <summary>
        /// Add-handler half of the event wrapper built in toChoiceBtnVMWithNone.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeChanged<a> : FSharpFunc<FSharpHandler<a>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            [System.Diagnostics.DebuggerNonUserCode]
            internal SubscribeChanged(MELSALIN.Common.CommonUtil.Subject<a> seleSub)
            {
                this.seleSub = seleSub;
            }
            public override Unit Invoke(FSharpHandler<a> eventDelegate)
            {
                seleSub.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Remove-handler half, pairing with SubscribeChanged on the same subject.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeChanged<a> : FSharpFunc<FSharpHandler<a>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            [System.Diagnostics.DebuggerNonUserCode]
            internal UnsubscribeChanged(MELSALIN.Common.CommonUtil.Subject<a> seleSub)
            {
                this.seleSub = seleSub;
            }
            public override Unit Invoke(FSharpHandler<a> eventDelegate)
            {
                seleSub.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Holds a curried F# callback so it can back a two-argument .NET delegate.
        /// </summary>
        [Serializable]
        internal sealed class CallbackHandler<a>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<a, Unit>> callback;
            public CallbackHandler(FSharpFunc<object, FSharpFunc<a, Unit>> callback)
            {
                this.callback = callback;
            }
            /// <summary>
            /// Passes the sender and the event value to the curried callback in one call.
            /// </summary>
            internal void Invoke(object delegateArg0, a delegateArg1)
            {
                FSharpFunc<object, a>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Used by CreateEvent to turn an F# callback into the FSharpHandler that gets attached to
        /// Changed.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory<a> : FSharpFunc<FSharpFunc<object, FSharpFunc<a, Unit>>, FSharpHandler<a>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal HandlerFactory()
            {
            }
            public override FSharpHandler<a> Invoke(FSharpFunc<object, FSharpFunc<a, Unit>> callback)
            {
                return new FSharpHandler<a>(new CallbackHandler<a>(callback).Invoke);
            }
        }
        /// <summary>
        /// Projection that keeps only the button view model from each pair.
        /// </summary>
        [Serializable]
        internal sealed class ExtractButtonVM<a> : FSharpFunc<Tuple<ModelCommonUtil.OPTBtnVM, a>, ModelCommonUtil.OPTBtnVM>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExtractButtonVM()
            {
            }
            public override ModelCommonUtil.OPTBtnVM Invoke(Tuple<ModelCommonUtil.OPTBtnVM, a> tupledArg)
            {
                return tupledArg.Item1;
            }
        }
        /// <summary>
        /// Per-button step of ApplySelection.
        /// </summary>
        [Serializable]
        internal sealed class UpdateSelectedState<a> : FSharpFunc<Tuple<ModelCommonUtil.OPTBtnVM, a>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<a> seleSub;
            [System.Diagnostics.DebuggerNonUserCode]
            internal UpdateSelectedState(MELSALIN.Common.CommonUtil.Subject<a> seleSub)
            {
                this.seleSub = seleSub;
            }
            public override Unit Invoke(Tuple<ModelCommonUtil.OPTBtnVM, a> tupledArg)
            {
                var vm = tupledArg.Item1;
                var v = tupledArg.Item2;
                ModelCommonUtil.OPTBtnVM on = vm;
                a arg = seleSub.Value;
                // On is recomputed on each pass, so a button that matched before goes off when the
                // selection moves elsewhere.
                on.On = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(arg, v);
                return null;
            }
        }
    }
}
namespace Trading.Orders
{
    internal static class BindingHandlers
    {
        /// <summary>
        /// Forwards a view message to GlobalDef.postVMsg with the captured view model as sender.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessage : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SpecialBenefitConditionViewModel sender;
            [System.Diagnostics.DebuggerNonUserCode]
            internal PostViewMessage(MELSALIN.Model.SpecialBenefitConditionViewModel sender)
            {
                this.sender = sender;
            }
            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SpecialBenefitConditionViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Command action that ignores its argument and runs the view model's search.
        /// </summary>
        [Serializable]
        internal sealed class SearchTrigger : FSharpFunc<object, Unit>
        {
            public MELSALIN.Model.SpecialBenefitConditionViewModel @this;

            internal SearchTrigger(MELSALIN.Model.SpecialBenefitConditionViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(object _arg1)
            {
                this.@this._search();
                return null;
            }
        }
        /// <summary>
        /// Command action that ignores its argument and resets the search word.
        /// </summary>
        [Serializable]
        internal sealed class ClearSearchTrigger : FSharpFunc<object, Unit>
        {
            public MELSALIN.Model.SpecialBenefitConditionViewModel @this;

            internal ClearSearchTrigger(MELSALIN.Model.SpecialBenefitConditionViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(object _arg2)
            {
                // Calls the view model's search-word setter with an empty string and returns that
                // call's Unit result.
                return this.@this._setSearchWord.Invoke("");
            }
        }
        /// <summary>
        /// Reads the string half of a subject's (string, bool) value.
        /// </summary>
        [Serializable]
        internal sealed class SearchWordSelector : FSharpFunc<MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>>, string>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SearchWordSelector()
            {
            }
            public override string Invoke(MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>> sub)
            {
                return sub.Value.Item1;
            }
        }
        /// <summary>
        /// Reads the bool half of a subject's (string, bool) value.
        /// </summary>
        [Serializable]
        internal sealed class SearchFlagSelector : FSharpFunc<MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>>, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SearchFlagSelector()
            {
            }
            public override bool Invoke(MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>> sub)
            {
                return sub.Value.Item2;
            }
        }
        /// <summary>
        /// From a (subject, button) pair, returns the subject, so later selectors can read its
        /// value.
        /// </summary>
        [Serializable]
        internal sealed class SubjectSelector : FSharpFunc<Tuple<MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM>, MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SubjectSelector()
            {
            }
            public override MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>> Invoke(Tuple<MELSALIN.Common.CommonUtil.Subject<Tuple<string, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM> tupledArg)
            {
                return tupledArg.Item1;
            }
        }
    }
}
