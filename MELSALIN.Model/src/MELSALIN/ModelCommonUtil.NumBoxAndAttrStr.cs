/*
 * Implements a numeric input box view model that keeps an optional decimal value, a placeholder
 * text and an enabled flag in subjects. Small function objects supply its defaults, step
 * operations, command checks and event wiring, and an attributed-string type with ordering sits
 * alongside. Value changes go through setNum, which applies a step function to the current value
 * and rounds the result, or falls back to the default provider when there is no value. A "disable
 * as" mode saves the value and placeholder once and blanks the value until cancelDisableAs
 * restores them. The number pad opens only outside that mode and writes its result back through
 * setForce.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN
{
    namespace Model
    {
		public static partial class ModelCommonUtil
		{
		    public partial class NumBoxVM : Model.Core.ViewModelBase
		    {
		        /// <summary>
		        /// A null option (None) means the box holds no number; PlaceHolderFormatter then
		        /// shows the placeholder text instead of a formatted value.
		        /// </summary>
		        public CommonUtil.Subject<FSharpOption<decimal>> NumOptSub
		        {get { return _numOptSub; }}
		        public CommonUtil.Subject<string> UnitSSub
		        {get { return _unitSSub; }}
		        public CommonUtil.Subject<string> PlaceHolderSub
		        {get { return _placeHolderSub; }}

		        public CommonUtil.Subject<bool> EnableSub
		        {get { return _enableSub; }}
                public void SetDisableAs(string s)
		        {
		            this.setDisableAs(s);
		        }
		        public void CancelDisableAs()
		        {
		            this.cancelDisableAs();
		        }
		        public void SetNormalPlaceHolder(string s)
		        {
		            this.setNormalPlaceHolder(s);
		        }

                public CommonUtil.Subject<string> StrSub
                {get { return _strSub; }}

                public CommonUtil.Subject<bool> IsPlaceHolderSub
                {get { return _isPlaceHolderSub; }}

		        /// <summary>
		        /// Enters the "disable as" mode: disables the box, shows s as the placeholder and
		        /// clears the value, keeping the previous pair in _disableAsSaveOpt for
		        /// cancelDisableAs.
		        /// </summary>
		        internal void setDisableAs(string s)
		        {
		            // Only the first call saves; a second call while already disabled would
		            // otherwise save the blanked value and the disable text, so cancelling would
		            // not bring back the real state.
		            if (_disableAsSaveOpt == null)
		            {
		                _disableAsSaveOpt = FSharpOption<Tuple<FSharpOption<decimal>, string>>.Some(new Tuple<FSharpOption<decimal>, string>(_numOptSub.Value, _placeHolderSub.Value));
		            }
                    _enableSub.Value = false;
		            _placeHolderSub.Value =  s;
                    _numOptSub.Value = null;
		        }
		        internal void cancelDisableAs()
		        {
                    // Does nothing when the mode is not active, so calling it twice or without
                    // setDisableAs is harmless.
                    FSharpOption<Tuple<FSharpOption<decimal>, string>> optx = _disableAsSaveOpt;
                    if (optx != null)
                    {
                        FSharpOption<Tuple<FSharpOption<decimal>, string>> opt = optx;
                        string x = opt.Value.Item2;
                        FSharpOption<decimal> numOpt = opt.Value.Item1;
                        _enableSub.Value = true;
                        _numOptSub.Value = numOpt;
                        _placeHolderSub.Value = x;
                        // Clearing the saved pair marks the mode as ended, which showNumPad and
                        // setNormalPlaceHolder check.
                        _disableAsSaveOpt = null;
                   }
		        }
                /// <summary>
                /// While the box is disabled, the new placeholder replaces only the saved one, so
                /// the disable text stays visible and s appears after cancelDisableAs; otherwise it
                /// is shown at once.
                /// </summary>
                internal void setNormalPlaceHolder(string s)
                {
                    FSharpOption<Tuple<FSharpOption<decimal>, string>> optx = _disableAsSaveOpt;
                    if (optx != null)
                    {
                        FSharpOption<Tuple<FSharpOption<decimal>, string>> opt = optx;
                        FSharpOption<decimal> numOpt = opt.Value.Item1;
                        _disableAsSaveOpt = FSharpOption<Tuple<FSharpOption<decimal>, string>>.Some(new Tuple<FSharpOption<decimal>, string>(numOpt, s));
                    }
                    else
                    {
                        _placeHolderSub.Value = s;
                    }
                }
                /// <summary>
                /// Derives the new value from the current one: with Some 1.25 and a step of +0.5,
                /// the result is RoundValueFunc(1.75); with None, the default provider's value is
                /// used without rounding.
                /// </summary>
                internal void setNum(FSharpFunc<decimal, decimal> f)
                {
                    FSharpOption<decimal> numOpt = _numOptSub.Value;
                    this._numOptSub.Value
                        = FSharpOption<decimal>.Some(
                        (
                        numOpt != null
                        ? RoundValueFunc.Invoke(f.Invoke(numOpt.Value))
                        : DefaultValueFunc.Invoke(null)));
                }
                /// <summary>
                /// Installs the default, step and rounding functions and the pad settings; setNum,
                /// showNumPad and PlaceHolderFormatter all read what is stored here, so it must run
                /// before they are used.
                /// </summary>
                internal void setF(FSharpFunc<Unit, decimal> inF, FSharpFunc<decimal, decimal> pF, FSharpFunc<decimal, decimal> mF, FSharpFunc<decimal, decimal> rF, string a, int b, int c, int dec)
                {
                    // The tuple is read back by showNumPad: Item1 and Item2 go to the pad
                    // unchanged, and Item3 also sets the decimal places of the pad's starting
                    // text.
                    var nPadInfo = new Tuple<string, int, int>(a,b,c);
                    this.DefaultValueFunc = inF;
                    this.AddStepFunc = pF;
                    this.SubtractStepFunc = mF;
                    this.RoundValueFunc = rF;
                    this.nPadInfo = nPadInfo;
                    // _dec controls how PlaceHolderFormatter shows the value in the box,
                    // separately from the pad's digit count in nPadInfo.Item3.
                    this._dec = dec;
                    this._numOptSub.Value = this._numOptSub.Value;
                }
                /// <summary>
                /// Stores n through setNum with a constant step, so the stored value is
                /// RoundValueFunc(n) rather than n itself.
                /// </summary>
                internal void setForce(decimal n)
                {
                    // Without this, an empty box would make setNum take its None branch and store
                    // the default value, dropping n entirely.
                    if (this._numOptSub.Value == null) 
                    {
                        this._numOptSub.Value = FSharpOption<decimal>.Some(n);
                    }
                    setNum(new ConstantDecimal(n));
                }

                /// <summary>
                /// The digit count is formatted with the invariant culture, while the number uses
                /// the current culture; for n = 3.14159 and dec = 2 the "F2" format gives "3.14".
                /// </summary>
                internal string FormatDecimal(decimal n, int dec)
                {
                    return n.ToString("F" + dec.ToString(CultureInfo.InvariantCulture));
                }
                internal void showNumPad()
                {
                    FSharpOption<Tuple<FSharpOption<decimal>, string>> selfOpt = this._disableAsSaveOpt;
                    // The pad opens only when the box is enabled and not in "disable as" mode;
                    // setDisableAs also sets the enabled flag to false.
                    if (selfOpt == null && this._enableSub.Value)
                    {
                        var nPadInfo = this.nPadInfo;
                        string initS;
                        FSharpOption<decimal> numOpt = this._numOptSub.Value;
                        if (numOpt != null)
                        {
                            FSharpOption<decimal> option = numOpt;
                            initS = this.FormatDecimal(option.Value, nPadInfo.Item3);
                        }
                        else
                        {
                            // An empty box starts the pad at "0" rather than at the default
                            // provider's value.
                            initS = "0";
                        }
                        int secondArg = nPadInfo.Item2;
                        int thirdArg = nPadInfo.Item3;
                        bool isRotatable = this._isRotatable;
                        // The pad's result arrives as an option; OptionIterator passes only Some
                        // values on to setForce, so a None result leaves the box unchanged.
                        var numPadVm = new NumPadVM(initS, nPadInfo.Item1, secondArg, thirdArg,isRotatable,
                            FSharpOption<FSharpFunc<FSharpOption<decimal>, Unit>>.Some(
                            new OptionIterator(new ForceValueSetter { @this = this })));
                        
                        ViewMessageHandler.Invoke(ViewMessage.NewVMOverwrap(numPadVm, new CenterOverwrapVM()));
                    }
                }
		    }

		    /// <summary>
		    /// Default provider that yields zero for an empty box.
		    /// </summary>
		    internal sealed class ZeroDecimalFunc : FSharpFunc<Unit, decimal>
		    {
		        internal ZeroDecimalFunc()
		        {
		        }
		        public override decimal Invoke(Unit unitVar0)
		        {
		            return 0m;
		        }
		    }

		    /// <summary>
		    /// Adds the captured x to its argument; with x = 0.5 and an argument of 2, it returns
		    /// 2.5.
		    /// </summary>
		    internal sealed class DecimalAdder : FSharpFunc<decimal, decimal>
		    {
		        public decimal x;
		        internal DecimalAdder(decimal x)
		        {
		            this.x = x;
		        }
		        public override decimal Invoke(decimal y)
		        {
		            return x + y;
		        }
		    }

		    /// <summary>
		    /// Computes the same sum as DecimalAdder: captured x plus the argument.
		    /// </summary>
		    internal sealed class DecimalOffsetAdder : FSharpFunc<decimal, decimal>
		    {
		        public decimal x;
		        internal DecimalOffsetAdder(decimal x)
		        {
		            this.x = x;
		        }
		        public override decimal Invoke(decimal y)
		        {
		            return x + y;
		        }
		    }

		    /// <summary>
		    /// Returns its argument, usable where a step or rounding function should leave the
		    /// value as is.
		    /// </summary>
		    internal sealed class DecimalIdentity : FSharpFunc<decimal, decimal>
		    {
		        internal DecimalIdentity()
		        {
		        }
		        public override decimal Invoke(decimal x)
		        {
		            return x;
		        }
		    }

		    /// <summary>
		    /// Returns the box's enabled flag and ignores the argument; EnabledFlagReader below
		    /// reads the same flag.
		    /// </summary>
		    internal sealed class EnableStateGetter : FSharpFunc<object, bool>
		    {
		        public NumBoxVM @this;
		        public override bool Invoke(object _arg1)
		        {
		            return this.@this._enableSub.Value;
		        }
		    }

		    /// <summary>
		    /// Applies the box's stored add step through setNum, so the result is rounded or
		    /// replaced by the default when the box is empty.
		    /// </summary>
		    internal sealed class ApplyPlusFunc : FSharpFunc<object, Unit>
		    {
		        public NumBoxVM @this;
		        public override Unit Invoke(object _arg2)
		        {
		            this.@this.setNum(this.@this.AddStepFunc);
		            return null;
		        }
		    }

		    internal sealed class EnabledFlagReader : FSharpFunc<object, bool>
		    {
		        public NumBoxVM @this;
		        public override bool Invoke(object _arg3)
		        {
		            return this.@this._enableSub.Value;
		        }
		    }

		    /// <summary>
		    /// Same as ApplyPlusFunc but with the subtract step.
		    /// </summary>
		    internal sealed class ApplyMinusFunc : FSharpFunc<object, Unit>
		    {
		        public NumBoxVM @this;
		        public override Unit Invoke(object _arg4)
		        {
		            this.@this.setNum(this.@this.SubtractStepFunc);
		            return null;
		        }
		    }

		    /// <summary>
		    /// Runs both refresh functions on any bool change and returns the result of the minus
		    /// one.
		    /// </summary>
		    internal sealed class CanExecuteRefresher : FSharpFunc<bool, Unit>
		    {
		        public FSharpFunc<Unit, Unit> plusCmdCanE;
		        public FSharpFunc<Unit, Unit> minusCmdCanE;
		        internal CanExecuteRefresher(FSharpFunc<Unit, Unit> plusCmdCanE, FSharpFunc<Unit, Unit> minusCmdCanE)
		        {
		            this.plusCmdCanE = plusCmdCanE;
		            this.minusCmdCanE = minusCmdCanE;
		        }
		        public override Unit Invoke(bool _arg5)
		        {
		            plusCmdCanE.Invoke(null);
		            return minusCmdCanE.Invoke(null);
		        }
		    }

		    /// <summary>
		    /// Attaches a handler to the subject's Changed event; ChangedUnsubscriber detaches it
		    /// again and needs the same handler instance to remove it.
		    /// </summary>
		    internal sealed class ChangedSubscriber : FSharpFunc<FSharpHandler<bool>, Unit>
		    {
		        public CommonUtil.Subject<bool> eventTarget;
		        internal ChangedSubscriber(CommonUtil.Subject<bool> eventTarget)
		        {
		            this.eventTarget = eventTarget;
		        }
		        public override Unit Invoke(FSharpHandler<bool> eventDelegate)
		        {
		            eventTarget.Changed += eventDelegate;
		            return null;
		        }
		    }

		    internal sealed class ChangedUnsubscriber : FSharpFunc<FSharpHandler<bool>, Unit>
		    {
		        public CommonUtil.Subject<bool> eventTarget;
		        internal ChangedUnsubscriber(CommonUtil.Subject<bool> eventTarget)
		        {
		            this.eventTarget = eventTarget;
		        }
		        public override Unit Invoke(FSharpHandler<bool> eventDelegate)
		        {
		            eventTarget.Changed -= eventDelegate;
		            return null;
		        }
		    }

		    /// <summary>
		    /// Bridges a curried F# callback to a two-argument delegate signature.
		    /// </summary>
		    internal sealed class HandlerAdapter
		    {
		        public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;
		        public HandlerAdapter(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
		        {
		            this.callback = callback;
		        }
		        internal void Invoke(object delegateArg0, bool delegateArg1)
		        {
		            // InvokeFast applies the curried callback to the sender and the bool in one
		            // call.
		            FSharpFunc<object, bool>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
		        }
		    }

		    /// <summary>
		    /// Wraps each callback in a new HandlerAdapter and returns a handler bound to that
		    /// adapter's Invoke.
		    /// </summary>
		    internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
		    {
		        internal HandlerFactory()
		        {
		        }
		        public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
		        {
		            return new FSharpHandler<bool>(new HandlerAdapter(callback).Invoke);
		        }
		    }

		    /// <summary>
		    /// Picks the text shown in the box: the value formatted with _dec places when present,
		    /// otherwise the placeholder string.
		    /// </summary>
		    internal sealed class PlaceHolderFormatter : FSharpFunc<Tuple<FSharpOption<decimal>, string>, string>
		    {
		        public NumBoxVM @this;
		        public override string Invoke(Tuple<FSharpOption<decimal>, string> _arg1)
		        {
		            if (_arg1.Item1 != null)
		            {
		                FSharpOption<decimal> numOpt = _arg1.Item1;
		                return this.@this.FormatDecimal(numOpt.Value, this.@this._dec);
		            }
		            return _arg1.Item2;
		        }
		    }

		    /// <summary>
		    /// True when the box holds no number.
		    /// </summary>
		    internal sealed class IsNoneChecker : FSharpFunc<FSharpOption<decimal>, bool>
		    {
		        internal IsNoneChecker()
		        {
		        }
		        public override bool Invoke(FSharpOption<decimal> option)
		        {
		            return option == null;
		        }
		    }

		    internal sealed class ShowNumPadInvoker : FSharpFunc<object, Unit>
		    {
		        public NumBoxVM @this;
		        public override Unit Invoke(object _arg7)
		        {
		            this.@this.showNumPad();
		            return null;
		        }
		    }

		    /// <summary>
		    /// Last step of the curried setup: holds the functions and pad tuple, and on receiving
		    /// dec passes everything on to setF.
		    /// </summary>
		    internal sealed class SetFormatClosure : FSharpFunc<int, Unit>
		    {
		        public NumBoxVM @this;
		        public FSharpFunc<Unit, decimal> EmptyProvider;
		        public FSharpFunc<decimal, decimal> PlusFunc;
		        public FSharpFunc<decimal, decimal> MinusFunc;
		        public FSharpFunc<decimal, decimal> RoundFunc;
		        public string FormatName;
		        public int PadWidth;
		        public int DecimalPlaces;
		        public override Unit Invoke(int dec)
		        {
		            this.@this.setF(EmptyProvider, PlusFunc, MinusFunc, RoundFunc, FormatName, PadWidth, DecimalPlaces, dec);
		            return null;
		        }
		    }

		    /// <summary>
		    /// Takes the four functions and the pad tuple at once and returns a function that still
		    /// waits for the display decimal count.
		    /// </summary>
		    internal sealed class SetFormatInvoker : OptimizedClosures.FSharpFunc<FSharpFunc<Unit, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>, Tuple<string, int, int>, FSharpFunc<int, Unit>>
		    {
		        public NumBoxVM @this;
		        internal SetFormatInvoker(NumBoxVM @this)
		        {
		            this.@this = @this;
		        }
		        public override FSharpFunc<int, Unit> Invoke(FSharpFunc<Unit, decimal> inF, FSharpFunc<decimal, decimal> pF, FSharpFunc<decimal, decimal> mF, FSharpFunc<decimal, decimal> rF, Tuple<string, int, int> tupledArg)
		        {
		            string a = tupledArg.Item1;
		            int b = tupledArg.Item2;
		            int c = tupledArg.Item3;
		            return new SetFormatClosure
		            {
		                @this = this.@this,
		                EmptyProvider = inF,
		                PlusFunc = pF,
		                MinusFunc = mF,
		                RoundFunc = rF,
		                FormatName = a,
		                PadWidth = b,
		                DecimalPlaces = c
		            };
		        }
		    }

		    /// <summary>
		    /// Ignores its argument and returns n, so setNum replaces the value with n before
		    /// rounding.
		    /// </summary>
		    internal sealed class ConstantDecimal : FSharpFunc<decimal, decimal>
		    {
		        public decimal n;
		        internal ConstantDecimal(decimal n)
		        {
		            this.n = n;
		        }
		        public override decimal Invoke(decimal _arg6)
		        {
		            return n;
		        }
		    }

		    internal sealed class ForceValueSetter : FSharpFunc<decimal, Unit>
		    {
		        public NumBoxVM @this;
		        public override Unit Invoke(decimal n)
		        {
		            this.@this.setForce(n);
		            return null;
		        }
		    }

		    /// <summary>
		    /// OptionModule.Iterate runs the action only for Some values and skips None.
		    /// </summary>
		    internal sealed class OptionIterator : FSharpFunc<FSharpOption<decimal>, Unit>
		    {
		        public FSharpFunc<decimal, Unit> action;
		        internal OptionIterator(FSharpFunc<decimal, Unit> action)
		        {
		            this.action = action;
		        }
		        public override Unit Invoke(FSharpOption<decimal> option)
		        {
		            OptionModule.Iterate<decimal>(action, option);
		            return null;
		        }
		    }

            [Serializable]
		    public sealed partial class AttrStr : IEquatable<AttrStr>, System.Collections.IStructuralEquatable, IComparable<AttrStr>, IComparable, System.Collections.IStructuralComparable
		    {
		        /// <summary>
		        /// Text of the string; attrList holds tuples of a string and two ints, compared
		        /// after the text.
		        /// </summary>
		        internal string strValue;
		        internal FSharpList<Tuple<string, int, int>> attrList;
		        
		        public string Str
		        {get{return this.strValue;}}
		        public FSharpList<Tuple<string, int, int>> Attrs
		        {get{return this.attrList;}}
		        public AttrStr(string str, FSharpList<Tuple<string, int, int>> attrs)
		        {
		            this.strValue = str;
		            this.attrList = attrs;
		        }

                /// <summary>
                /// Uses the F# "%+A" structured format, which prints the record's fields.
                /// </summary>
                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AttrStr, string>, Unit, string, string, AttrStr>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Orders first by the ordinal (character code) order of the text, then by the
                /// attribute list; "ab" sorts before "b" without the lists being examined.
                /// </summary>
                public int CompareTo(AttrStr obj) {
                    if (obj != null) {
                        int num;
                        System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        num = string.CompareOrdinal(strValue, obj.strValue);
                        if (num < 0) {
                            return num;
                        } else if (num > 0) {
                            return num;
                        } else {
                            // Only reached for equal text; the lists are compared element by
                            // element with F#'s generic comparer.
                            return attrList.CompareTo((object)obj.attrList, genericComparer);
                        }
                    } else {
                        // A null argument sorts before this instance.
                        return 1;
                    }
                }
                /// <summary>
                /// Casts and delegates; an argument of another type throws InvalidCastException,
                /// while null sorts as in the typed overload.
                /// </summary>
                public int CompareTo(Object obj) {
                    return this.CompareTo((AttrStr)obj);
                }
                /// <summary>
                /// Like the typed CompareTo, but uses the caller's comparer for the attribute lists
                /// instead of the generic one.
                /// </summary>
                public int CompareTo(Object obj, System.Collections.IComparer comp) {
                    AttrStr other = (AttrStr)obj;
                    if (other != null) {
                        int num;
                        num = string.CompareOrdinal(strValue, other.strValue);
                        if (num < 0) {
                            return num;
                        } else if (num > 0) {
                            return num;
                        } else {
                            return attrList.CompareTo((object)other.attrList, comp);
                        }
                    } else {
                        return 1;
                    }
                }
		    }
		}
    }
}
