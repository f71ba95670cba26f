/*
 * Small F# closure objects, each an FSharpFunc subclass with its captured values as fields, hold
 * the decimal price steps, flag-to-map conversion and async picker steps that OrderUtil passes
 * around as functions. MrgnTTSet and MultiGenMrgnTTSet keep the current margin-term choice in a
 * Subject and derive their caption subjects from it, so a new choice updates the caption at once.
 * Their pick commands build the list of choices, post a VMSelect view message through postVMsg,
 * and write the chosen value back into the selection subject. In MrgnTTSet, setDefault is the step
 * that picks a kind from the user setting and the enabled flags.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        internal sealed partial class ConstZero : FSharpFunc<decimal, decimal>
        {
            internal ConstZero(decimal baseValue)
            {
                BaseValue = baseValue;
            }

            public override decimal Invoke(decimal value)
            {
                // Returns the larger of BaseValue and value; on a tie BaseValue comes back, which
                // is the same number. With BaseValue 0, an input of -3 gives 0 and an input of 5
                // gives 5.
                if (BaseValue < value)
                {
                    return value;
                }
                return BaseValue;
            }
        }

        internal sealed class PassThrough : FSharpFunc<decimal, decimal>
        {
            public FSharpFunc<decimal, decimal> next;

            internal PassThrough(FSharpFunc<decimal, decimal> next)
            {
                this.next = next;
            }

            public override decimal Invoke(decimal x)
            {
                // The input goes through kob first, and next only ever sees kob's result.
                return next.Invoke(kob(x));
            }
        }

        /// <summary>
        /// A two-argument optimized closure, so InvokeFast callers such as PriceDiffIncrement reach
        /// Invoke(t, p) directly without building an intermediate partial application.
        /// </summary>
        internal sealed class PriceByTick : OptimizedClosures.FSharpFunc<int, decimal, decimal>
        {
            public TickSizeInfo[] tsInfos;

            internal PriceByTick(TickSizeInfo[] tsInfos)
            {
                this.tsInfos = tsInfos;
            }

            public override decimal Invoke(int t, decimal p)
            {
                // The leading true and the captured tsInfos are fixed here, so callers supply only
                // the tick count t and the price p.
                return ModelCommonUtil.priceByTick(true, tsInfos, t, p);
            }
        }

        internal sealed class ZeroInit : FSharpFunc<Unit, decimal>
        {
            internal ZeroInit()
            {
            }

            public override decimal Invoke(Unit unitVar)
            {
                // Yields decimal zero for any call; the unit argument is ignored.
                return 0m;
            }
        }

        internal sealed class PriceDiffIncrement : FSharpFunc<decimal, decimal>
        {
            public decimal orgP;
            public decimal ratio;
            public decimal num;
            public FSharpFunc<int, FSharpFunc<decimal, decimal>> PriceByTick;

            internal PriceDiffIncrement(decimal orgP, decimal ratio, decimal num, FSharpFunc<int, FSharpFunc<decimal, decimal>> priceByTick)
            {
                this.orgP = orgP;
                this.ratio = ratio;
                this.num = num;
                PriceByTick = priceByTick;
            }

            /// <summary>
            /// Turns an amount v into a price offset from orgP, passes it through PriceByTick with
            /// (int)ratio as the tick argument, and turns the resulting price back into an amount.
            /// For example, orgP 1000, ratio 1, num 100 and v 5000 give 1000 + 5000 / 100 * 1 =
            /// 1050; if PriceByTick returns 1050, the result is 1 * (1050 - 1000) * 100 = 5000. A
            /// num of zero makes the decimal division throw DivideByZeroException.
            /// </summary>
            public override decimal Invoke(decimal v)
            {
                // The cast truncates ratio toward zero, so a ratio of 1 or -1 passes 1 or -1,
                // while 0.5 passes 0.
                decimal price = FSharpFunc<int, decimal>.InvokeFast<decimal>(PriceByTick, (int)ratio, orgP + v / num * ratio);
                return ratio * (price - orgP) * num;
            }
        }

        internal sealed class PriceDiffDecrement : FSharpFunc<decimal, decimal>
        {
            public decimal orgP;
            public decimal ratio;
            public decimal num;
            public FSharpFunc<int, FSharpFunc<decimal, decimal>> PriceByTick;

            internal PriceDiffDecrement(decimal orgP, decimal ratio, decimal num, FSharpFunc<int, FSharpFunc<decimal, decimal>> priceByTick)
            {
                this.orgP = orgP;
                this.ratio = ratio;
                this.num = num;
                PriceByTick = priceByTick;
            }

            public override decimal Invoke(decimal v)
            {
                // Same arithmetic as PriceDiffIncrement, except that the tick argument is
                // (int)(-ratio). With ratio 1, PriceByTick receives -1 instead of 1; the offset
                // orgP + v / num * ratio and the final ratio * (price - orgP) * num are unchanged.
                return ratio * (FSharpFunc<int, decimal>.InvokeFast<decimal>(PriceByTick, (int)(-ratio), orgP + v / num * ratio) - orgP) * num;
            }
        }

        internal sealed class ClampValue : FSharpFunc<decimal, decimal>
        {
            public decimal vMin;
            public decimal vMax;

            internal ClampValue(decimal vMin, decimal vMax)
            {
                this.vMin = vMin;
                this.vMax = vMax;
            }

            public override decimal Invoke(decimal x)
            {
                // x is passed to kod together with vMax, and that result is passed to koc together
                // with vMin.
                return koc(vMin, kod(vMax, x));
            }
        }

        internal sealed class BoolEquals : FSharpFunc<bool, bool>
        {
            public bool Enabled;

            internal BoolEquals(bool enabled)
            {
                Enabled = enabled;
            }

            public override bool Invoke(bool v)
            {
                // Acts as Enabled && v: a disabled instance maps every input to false.
                if (Enabled)
                {
                    return v;
                }
                return false;
            }
        }

        internal sealed class AttachSeidoIppan<T> : FSharpFunc<Tuple<T, MarginTerm>, Tuple<Tuple<T, SeidoIppan>, MarginTerm>>
        {
            internal AttachSeidoIppan()
            {
            }

            public override Tuple<Tuple<T, SeidoIppan>, MarginTerm> Invoke(Tuple<T, MarginTerm> tupledArg)
            {
                T key = tupledArg.Item1;
                MarginTerm prileNor = tupledArg.Item2;
                // The MarginTerm appears twice in the output: once converted by
                // prileNorToSeidoIppan to sit beside the original key, and once unchanged as the
                // value.
                return new Tuple<Tuple<T, SeidoIppan>, MarginTerm>(new Tuple<T, SeidoIppan>(key, prileNorToSeidoIppan(prileNor)), prileNor);
            }
        }

        internal sealed class FlagsToMrgnMap : FSharpFunc<Tuple<bool, bool, bool, bool>, FSharpMap<Tuple<Side, SeidoIppan>, MarginTerm>>
        {
            internal FlagsToMrgnMap()
            {
            }

            public override FSharpMap<Tuple<Side, SeidoIppan>, MarginTerm> Invoke(Tuple<bool, bool, bool, bool> x)
            {
                // The four flags are unpacked in tuple order for mFlagToSBMrgnTTs, and sbMTTsToMap
                // turns its output into a map keyed by (Side, SeidoIppan).
                return sbMTTsToMap<Side>(mFlagToSBMrgnTTs(x.Item1, x.Item2, x.Item3, x.Item4));
            }
        }

        internal sealed class PickedHandler<T> : FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>>
        {
            public FSharpFunc<Tuple<string, T>, Unit> exPickedF;

            internal PickedHandler(FSharpFunc<Tuple<string, T>, Unit> exPickedF)
            {
                this.exPickedF = exPickedF;
            }

            public override FSharpAsync<Unit> Invoke(FSharpOption<Tuple<string, T>> picked)
            {
                // An F# None option is represented as null, so this test is the Some case. There,
                // exPickedF runs synchronously before the empty async is returned.
                if (picked != null)
                {
                    exPickedF.Invoke(picked.Value);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Nothing was picked, so the callback is skipped and the workflow finishes with
                // unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class BindPick<T> : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpOption<Tuple<string, T>>> computation;
            public FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> binder;

            internal BindPick(FSharpAsync<FSharpOption<Tuple<string, T>>> computation, FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs computation in the given activation context and feeds its option result to
                // binder, which is PickedHandler in PickAsyncWorkflow.
                return AsyncPrimitives.Bind<Unit, FSharpOption<Tuple<string, T>>>(ctxt, computation, binder);
            }
        }

        internal sealed class PickAsyncWorkflow<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<Unit, FSharpOption<Tuple<T, Tuple<T, string>[]>>> ExsProvider;
            public FSharpFunc<Tuple<string, T>, Unit> exPickedF;
            public FSharpFunc<PickSet, Unit> pickMsgF;

            internal PickAsyncWorkflow(FSharpFunc<Unit, FSharpOption<Tuple<T, Tuple<T, string>[]>>> exsProvider, FSharpFunc<Tuple<string, T>, Unit> exPickedF, FSharpFunc<PickSet, Unit> pickMsgF)
            {
                ExsProvider = exsProvider;
                this.exPickedF = exPickedF;
                this.pickMsgF = pickMsgF;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Unit is passed as null. A None result means there is nothing to offer, and the
                // empty async at the end is returned.
                FSharpOption<Tuple<T, Tuple<T, string>[]>> current = ExsProvider.Invoke(null);
                if (current != null)
                {
                    Tuple<T, string>[] exs = current.Value.Item2;
                    T ex = current.Value.Item1;
                    // Each (value, label) pair is swapped to (label, value), the order that pick
                    // and initInd take; the array order is kept.
                    Tuple<string, T>[] items = Array.ConvertAll(exs, e => new Tuple<string, T>(e.Item2, e.Item1));
                    // initInd receives the current value ex so the picker can start on it.
                    // pickMsgF receives the PickSet that pick builds.
                    FSharpAsync<FSharpOption<Tuple<string, T>>> picked = ModelCommonUtil.pick<T>("市場", items, ModelCommonUtil.initInd<string, T>(items, ex), pickMsgF);
                    FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> handler = new PickedHandler<T>(exPickedF);
                    // The picker does not run here: MakeAsync only wraps BindPick, so pick and
                    // exPickedF run when the returned async is started.
                    return AsyncPrimitives.MakeAsync<Unit>(new BindPick<T>(picked, handler));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        public partial class MrgnTTSet
        {
            internal FSharpFunc<ViewMessage, Unit> postVMsg;
            /// <summary>
            /// Starts empty; nothing in this class reads or writes it after construction.
            /// </summary>
            internal FSharpMap<Tuple<Side, SeidoIppan>, MarginTerm> _prileNorMap;
            /// <summary>
            /// Initialised to (false, false) and not touched elsewhere in this class.
            /// </summary>
            internal Tuple<bool, bool> _sellBuy;
            internal Subject<SeidoIppan> _seidoIppanSub;
            /// <summary>
            /// Item1 allows Seido and Item2 allows Ippan. Both pick and setDefault read only this
            /// pair, so it must be set before either is useful.
            /// </summary>
            internal Subject<Tuple<bool, bool>> _seidoIppanEnableSub;
            internal Subject<Tuple<bool, bool>> _sellBuyEnableSub;
            internal Subject<string> _pickerNameSub;
            internal ICommand _pickCmd;

            /// <summary>
            /// Margin terms picked as 制度/一般 (one kind for both sides): nothing is allowed until
            /// SetMrgnFlag hands in the symbol's terms; the picker button shows the chosen kind and
            /// opens the choice through postVMsg.
            /// </summary>
            public MrgnTTSet(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
                _prileNorMap = MapModule.Empty<Tuple<Side, SeidoIppan>, MarginTerm>();
                _sellBuy = new Tuple<bool, bool>(false, false);
                _seidoIppanSub = new Subject<SeidoIppan>(SeidoIppan.Seido);
                _seidoIppanEnableSub = new Subject<Tuple<bool, bool>>(new Tuple<bool, bool>(false, false));
                _sellBuyEnableSub = new Subject<Tuple<bool, bool>>(new Tuple<bool, bool>(false, false));
                // The caption is a mapped view of _seidoIppanSub: each new kind is passed through
                // seidoIppanS and the text is pushed into the subject taken from Item1 of
                // strongObToSub's result.
                _pickerNameSub = strongObToSub<string>(ObservableModule.Map<SeidoIppan, string>(FuncConvert.FromFunc<SeidoIppan, string>(OrderUtil.seidoIppanS), _seidoIppanSub.AsObservable())).Item1;
                // The lambda calls pick() on each execution, so every run reads the enable flags
                // current at that moment; the command parameter is ignored.
                _pickCmd = Core.VmUtil.toAsyncEverCmd(FuncConvert.FromFunc<object, FSharpAsync<Unit>>(_ => pick()));
            }

            internal FSharpAsync<Unit> pick()
            {
                Tuple<bool, bool> enable = _seidoIppanEnableSub.Value;
                FSharpOption<Tuple<string, SeidoIppan>> seido = enable.Item1
                    ? FSharpOption<Tuple<string, SeidoIppan>>.Some(new Tuple<string, SeidoIppan>(seidoIppanS(SeidoIppan.Seido), SeidoIppan.Seido))
                    : null;
                FSharpOption<Tuple<string, SeidoIppan>> ippan = enable.Item2
                    ? FSharpOption<Tuple<string, SeidoIppan>>.Some(new Tuple<string, SeidoIppan>(seidoIppanS(SeidoIppan.Ippan), SeidoIppan.Ippan))
                    : null;
                // Choose with an identity function drops the None entries and keeps Seido ahead of
                // Ippan. Flags (false, true), for example, leave only the Ippan entry, and (false,
                // false) leave an empty list.
                FSharpList<Tuple<string, SeidoIppan>> choices = ListModule.Choose<FSharpOption<Tuple<string, SeidoIppan>>, Tuple<string, SeidoIppan>>(
                    new IdentityOption2(),
                    FSharpList<FSharpOption<Tuple<string, SeidoIppan>>>.Cons(seido,
                        FSharpList<FSharpOption<Tuple<string, SeidoIppan>>>.Cons(ippan,
                            FSharpList<FSharpOption<Tuple<string, SeidoIppan>>>.Empty)));
                // The current kind is passed as the starting value. ApplySeidoIppan stores the
                // chosen kind back on this instance, and SelectMessage posts the picker as a
                // VMSelect view message.
                return ModelCommonUtil.doPick<SeidoIppan, FSharpFunc<object, object>>(
                    _seidoIppanSub.Value,
                    new ApplySeidoIppan { Owner = this },
                    choices,
                    new IdentityObject(),
                    new SelectMessage(postVMsg));
            }

            internal void setDefault()
            {
                // The setting manager is looked up from the service container by type on each
                // call, so the preference read is the current one.
                Setting.ISettingMgr settingMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
                SeidoIppan preferred = settingMgr.UserSetting.SeidoIppan;
                Tuple<bool, bool> enable = _seidoIppanEnableSub.Value;
                // The preferred kind wins when its flag is on; otherwise the other enabled kind is
                // used. Preferring Ippan with flags (true, false), for example, selects Seido.
                if (preferred.IsIppan)
                {
                    if (enable.Item2)
                    {
                        _seidoIppanSub.Value = SeidoIppan.Ippan;
                        return;
                    }
                    if (enable.Item1)
                    {
                        _seidoIppanSub.Value = SeidoIppan.Seido;
                        return;
                    }
                }
                else
                {
                    if (enable.Item1)
                    {
                        _seidoIppanSub.Value = SeidoIppan.Seido;
                        return;
                    }
                    if (enable.Item2)
                    {
                        _seidoIppanSub.Value = SeidoIppan.Ippan;
                        return;
                    }
                }
                // Reached only when both flags are false; _seidoIppanSub keeps its previous value
                // and only an error is logged.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, "seido or ippan must be true");
            }
        }

        internal sealed class IdentityOption2 : FSharpFunc<FSharpOption<Tuple<string, SeidoIppan>>, FSharpOption<Tuple<string, SeidoIppan>>>
        {
            internal IdentityOption2()
            {
            }

            public override FSharpOption<Tuple<string, SeidoIppan>> Invoke(FSharpOption<Tuple<string, SeidoIppan>> x)
            {
                // Identity on the option, so ListModule.Choose keeps Some entries and drops None.
                return x;
            }
        }

        internal sealed class ApplySeidoIppan : FSharpFunc<Tuple<string, SeidoIppan>, Unit>
        {
            public MrgnTTSet Owner;

            public override Unit Invoke(Tuple<string, SeidoIppan> tupledArg)
            {
                SeidoIppan seidoIppan = tupledArg.Item2;
                // Only the SeidoIppan half is used; the label is ignored. Setting the subject also
                // updates the caption derived from it.
                Owner._seidoIppanSub.Value = seidoIppan;
                // Null is the runtime value of F# unit.
                return null;
            }
        }

        internal sealed class IdentityObject : FSharpFunc<object, object>
        {
            internal IdentityObject()
            {
            }

            public override object Invoke(object x)
            {
                return x;
            }
        }

        internal sealed class SelectMessage : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postViewMessage;

            internal SelectMessage(FSharpFunc<ViewMessage, Unit> postViewMessage)
            {
                this.postViewMessage = postViewMessage;
            }

            public override Unit Invoke(PickSet x)
            {
                // Wraps the PickSet in a VMSelect case and hands it to the view-message poster
                // given to the owning set.
                return postViewMessage.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        internal sealed class FirstMrgnTT : FSharpFunc<Tuple<MarginTerm, int>, MarginTerm>
        {
            internal FirstMrgnTT()
            {
            }

            public override MarginTerm Invoke(Tuple<MarginTerm, int> tupledArg)
            {
                // Projects the MarginTerm out of a (term, int) pair.
                return tupledArg.Item1;
            }
        }

        internal sealed class SecondInt : FSharpFunc<Tuple<MarginTerm, int>, int>
        {
            internal SecondInt()
            {
            }

            public override int Invoke(Tuple<MarginTerm, int> tupledArg)
            {
                // Projects the int out of a (term, int) pair.
                return tupledArg.Item2;
            }
        }

        [Serializable]
        public partial class MultiGenMrgnTTSet
        {
            /// <summary>
            /// Margin terms picked one by one (each side allows its own list): nothing is chosen
            /// until setMrgnTTs hands in the symbol's terms; which sides the chosen term allows and
            /// the picker's caption follow the choice.
            /// </summary>
            public MultiGenMrgnTTSet(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
                // Both lists start as empty arrays rather than null, so get_ResetMrgnTTs can be
                // called before any terms arrive.
                _sellMTTs = new MarginTerm[0];
                _buyMTTs = new MarginTerm[0];
                // MarginTerm.None marks "nothing chosen" and is the value the caption filter below
                // skips.
                _selectedPRILENORSub = new Subject<MarginTerm>(MarginTerm.None);
                // The enable pair is recomputed by SideMembershipMapper from each value pushed
                // into the selection subject. It holds a reference to this instance, so it can
                // read the current side lists.
                _sellBuyEnableSub = strongObToSub<Tuple<bool, bool>>(ObservableModule.Map<MarginTerm, Tuple<bool, bool>>(new SideMembershipMapper { @this = this }, _selectedPRILENORSub.AsObservable())).Item1;
                // The caption stays "---" while no term is chosen (None has no name).
                _pickerNameSub = new Subject<string>("---");
                // None values are filtered out before the caption update, so returning the
                // selection to None leaves the last chosen term's caption in place rather than
                // restoring "---".
                CommonExtensions.AddToObservable<string>(ObservableModule.Map<MarginTerm, string>(new MrgnTTStringMapper(), ObservableModule.Filter<MarginTerm>(FuncConvert.FromFunc<MarginTerm, bool>(v => v != MarginTerm.None), _selectedPRILENORSub.AsObservable())), FuncConvert.FromAction<string>(s => _pickerNameSub.Value = s));
                // The command's async is built by PickAsyncInvoker, which holds this instance.
                _pickCmd = Core.VmUtil.toAsyncEverCmd(new PickAsyncInvoker { @this = this });
            }

            internal FSharpFunc<ViewMessage, Unit> postVMsg;
            internal MarginTerm[] _sellMTTs;
            internal MarginTerm[] _buyMTTs;
            internal Subject<MarginTerm> _selectedPRILENORSub;
            internal Subject<Tuple<bool, bool>> _sellBuyEnableSub;
            internal Subject<string> _pickerNameSub;
            internal ICommand _pickCmd;

            public void SetMrgnTTs(MarginTerm[] sellMTTs, MarginTerm[] buyMTTs)
            {
                // Public entry point that forwards both arrays unchanged to setMrgnTTs.
                setMrgnTTs(sellMTTs, buyMTTs);
            }

            public ICommand PickCmd
            {
                // Built once in the constructor; each execution starts a new pick.
                get { return _pickCmd; }
            }

            public Subject<string> PickerNameSub
            {
                // The subject itself is returned, so a caller can subscribe to it and also set its
                // Value.
                get { return _pickerNameSub; }
            }

            public MarginTerm MrgnTTBySide(Side side)
            {
                // Forwards to mrgnTTBySide for the requested side.
                return mrgnTTBySide(side);
            }

            public Subject<MarginTerm> SelectedMrgnTTSub
            {
                // Exposes the internal selection subject. A value set here also drives the enable
                // pair and the caption.
                get { return _selectedPRILENORSub; }
            }

            public Subject<Tuple<bool, bool>> SellBuyEnableSub
            {
                get { return _sellBuyEnableSub; }
            }

            public void get_ResetMrgnTTs()
            {
                // Replays setMrgnTTs with the arrays currently held. Before any SetMrgnTTs call
                // these are the two empty arrays from the constructor.
                setMrgnTTs(_sellMTTs, _buyMTTs);
            }

            internal bool contains<T>(T[] vs, T v)
            {
                // True when some element of vs satisfies the EqualityPredicate built from v; an
                // empty array gives false.
                return ArrayModule.Exists<T>(new EqualityPredicate<T>(v), vs);
            }
        }
    }
}
