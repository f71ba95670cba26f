/*
 * Defines two tagged colour values, one for button text and one for button background, each with a
 * custom case that carries a string, and a button view model built on them. Both colour types test
 * equality by case first and by the custom string second, and BtnBkColor orders and hashes the
 * same way. OPTBtnVM keeps its name, on, visible, enable, executing and custom colour keys in
 * subjects. It turns its run action into an ICommand whose can-execute check is enable(), and it
 * recomputes its text and background colour subjects whenever the subjects they depend on change.
 * Every property fails until the main constructor has finished its wiring and set initCounter, so
 * each chained constructor runs that wiring first and only then does its own setup.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        public abstract partial class BtnTxtColor : IEquatable<BtnTxtColor>, IStructuralEquatable, IComparable<BtnTxtColor>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Maps each side to a number by runtime type: BTCCustom is 2, _BTCDisable is 1, and
            /// any other subclass such as _BTCNormal is 0. It then compares the two numbers, and
            /// only when both sides are custom does it compare their strings. Example: Custom "a"
            /// vs Custom "a" gives true; Disable vs Normal gives 1 vs 0, so false.
            /// </summary>
            public bool Equals(BtnTxtColor obj)
            {
                BtnTxtColor objA = this;
                // Inside an instance method this is never null, so this branch runs whenever obj
                // is non-null; a null obj falls to the last line, which then yields false.
                if (objA != null ? obj != null : false)
                {
                    int tag1;
                    if (objA is BtnTxtColor.BTCCustom)
                    {
                        tag1 = 2;
                    }
                    else
                        tag1 = !(objA is BtnTxtColor._BTCDisable) ? 0 : 1;
                    BtnTxtColor objB = obj;
                    int tag2;
                    if (objB is BtnTxtColor.BTCCustom)
                    {
                        tag2 = 2;
                    }
                    else
                        tag2 = !(objB is BtnTxtColor._BTCDisable) ? 0 : 1;

                    // Only the custom case carries data, so matching numbers already settle
                    // equality for the Normal and Disable cases.
                    if (tag1 == tag2)
                    {
                        if (!(this is BtnTxtColor.BTCCustom))
                            return true;
                        BtnTxtColor.BTCCustom btcCustom = (BtnTxtColor.BTCCustom)this;
                        BtnTxtColor.BTCCustom obj1 = (BtnTxtColor.BTCCustom)obj;
                        // string.Equals is ordinal and case-sensitive, and two null items count as
                        // equal, so "A" and "a" give false.
                        return string.Equals(btcCustom.item, obj1.item);
                    }
                    return false;
                }
                return objA == null && obj == null;
            }

            /// <summary>
            /// `as` turns any argument that is not a BtnTxtColor into null, so this returns false
            /// for it instead of throwing.
            /// </summary>
            public sealed override bool Equals(object obj) => this.Equals(obj as BtnTxtColor);

            /// <summary>
            /// Payload-free case that Equals maps to 0; its constructor is internal, so only this
            /// assembly can create instances.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(BtnTxtColor.BtnTxtColorNormalDebugView))]
            internal class _BTCNormal : BtnTxtColor
            {
                [DebuggerNonUserCode]
                internal _BTCNormal()
                {
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(BtnTxtColor.BtnTxtColorDisableDebugView))]
            internal class _BTCDisable : BtnTxtColor
            {
                [DebuggerNonUserCode]
                internal _BTCDisable()
                {
                }
            }

            /// <summary>
            /// Case carrying a string; Equals compares two of these by that string, and the
            /// readonly field fixes the string once the object is built.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(BtnTxtColor.BtnTxtColorCustomDebugView))]
            public class BTCCustom : BtnTxtColor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;
                [DebuggerNonUserCode]
                internal BTCCustom(string item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// These proxies are named by the DebuggerTypeProxy attributes on the cases, so the
            /// debugger shows them in place of the case objects; each hides the wrapped _obj, and
            /// only the custom proxy surfaces Item.
            /// </summary>
            [SpecialName]
            internal class BtnTxtColorNormalDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ModelCommonUtil.BtnTxtColor._BTCNormal _obj;
                [DebuggerNonUserCode]
                public BtnTxtColorNormalDebugView(ModelCommonUtil.BtnTxtColor._BTCNormal obj)
                {
                    this._obj = obj;
                }
            }

            [SpecialName]
            internal class BtnTxtColorDisableDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ModelCommonUtil.BtnTxtColor._BTCDisable _obj;
                [DebuggerNonUserCode]
                public BtnTxtColorDisableDebugView(ModelCommonUtil.BtnTxtColor._BTCDisable obj)
                {
                    this._obj = obj;
                }
            }

            [SpecialName]
            internal class BtnTxtColorCustomDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ModelCommonUtil.BtnTxtColor.BTCCustom _obj;
                [DebuggerNonUserCode]
                public BtnTxtColorCustomDebugView(ModelCommonUtil.BtnTxtColor.BTCCustom obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// One class holds an integer tag: tags 0 to 2 are shared singleton instances, and tag 3 is
        /// the BBCCustom subclass with a string. Equality, ordering and hashing all go by tag
        /// first, then by the string for tag 3.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class BtnBkColor : IEquatable<BtnBkColor>, IComparable<BtnBkColor>, IStructuralEquatable, IStructuralComparable, IComparable
        {
            /// <summary>
            /// Set once in the constructor and used as the only discriminator: 0 On, 1 Off, 2
            /// Disable, 3 Custom. The Is properties and every comparison read it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Cached instances that the BBCOn, BBCOff and BBCDisable getters return, so repeated
            /// use does not allocate; equality still goes by tag, not by reference.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BtnBkColor _unique_BBCOn = new BtnBkColor(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BtnBkColor _unique_BBCOff = new BtnBkColor(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BtnBkColor _unique_BBCDisable = new BtnBkColor(2);

            /// <summary>
            /// Internal, so outside callers get instances only through the static getters or
            /// NewBBCCustom; the shown code passes only 0 to 3.
            /// </summary>
            [DebuggerNonUserCode]
            internal BtnBkColor(int _tag)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static BtnBkColor BBCOn
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get
                {
                    return _unique_BBCOn;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsBBCOn
            {
                [DebuggerNonUserCode] get
                {
                    return this.Tag == 0;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static BtnBkColor BBCOff
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get
                {
                    return _unique_BBCOff;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBBCOff
            {
                [DebuggerNonUserCode] get
                {
                    return this.Tag == 1;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static BtnBkColor BBCDisable
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get
                {
                    return _unique_BBCDisable;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBBCDisable
            {
                [DebuggerNonUserCode] get
                {
                    return this.Tag == 2;
                }
            }

            /// <summary>
            /// Each call allocates a new BBCCustom with tag 3, so two calls with the same string
            /// give different objects that still compare Equal and CompareTo 0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static BtnBkColor NewBBCCustom(string item)
            {
                return new BtnBkColor.BBCCustom(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBBCCustom
            {
                [DebuggerNonUserCode] get
                {
                    return this.Tag == 3;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode] get
                {
                    return this._tag;
                }
            }

            /// <summary>
            /// Called by the DebuggerDisplay attribute; it formats with F# structured %A printing,
            /// while ToString below uses the same printer without the width and precision flags.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return PrintFormatToString((PrintfFormat<FSharpFunc<BtnBkColor, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<BtnBkColor, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return PrintFormatToString((PrintfFormat<FSharpFunc<BtnBkColor, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<BtnBkColor, string>, Unit, string, string, BtnBkColor>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag first, so On &lt; Off &lt; Disable &lt; any Custom, and orders two
            /// Customs by their strings. For different tags the result is the difference of the
            /// tags, e.g. On vs Disable gives 0 - 2 = -2, so only its sign is meaningful. A null
            /// argument sorts below every value, which gives 1.
            /// </summary>
            public int CompareTo(BtnBkColor obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag1 = this._tag;
                        int tag2 = obj._tag;
                        if (tag1 == tag2)
                        {
                            if (this.Tag != 3)
                                return 0;
                            BtnBkColor.BBCCustom bBCcustom = (BtnBkColor.BBCCustom)this;
                            BtnBkColor.BBCCustom bBCcustom1 = (BtnBkColor.BBCCustom)obj;
                            // CompareOrdinal compares character codes, so "B" (66) sorts before
                            // "a" (97); a null item sorts before any non-null one.
                            return string.CompareOrdinal(bBCcustom.item, bBCcustom1.item);
                        }
                        return tag1 - tag2;
                    }
                    else
                        return 1;
                }
                else
                    return obj != null ? -1 : 0;
            }

            /// <summary>
            /// The explicit cast throws InvalidCastException for an argument that is not a
            /// BtnBkColor; a null argument casts fine and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((BtnBkColor)obj);
            }

            /// <summary>
            /// comp is never read, so this gives the same order as CompareTo(BtnBkColor) and,
            /// through the cast, also throws for a wrong type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                BtnBkColor objA = (BtnBkColor)obj;
                if (this != null)
                {
                    if ((BtnBkColor)obj != null)
                    {
                        int tag1 = this._tag;
                        int tag2 = objA._tag;
                        if (tag1 == tag2)
                        {
                            if (this.Tag != 3)
                                return 0;
                            BtnBkColor.BBCCustom bBCcustom = (BtnBkColor.BBCCustom)this;
                            BtnBkColor.BBCCustom bBCcustom1 = (BtnBkColor.BBCCustom)objA;
                            return string.CompareOrdinal(bBCcustom.item, bBCcustom1.item);
                        }
                        return tag1 - tag2;
                    }
                    else
                        return 1;
                }
                else
                    return (BtnBkColor)obj != null ? -1 : 0;
            }

            /// <summary>
            /// comp is never read. The nullary cases hash to their tag (0, 1, 2). A custom value
            /// mixes its string hash h with tag 3: -1640531527 + (h + (3 &lt;&lt; 6) + (3 &gt;&gt;
            /// 2)) = -1640531527 + h + 192. Example: a null item gives h = 0, so the result is
            /// -1640531335. Values that Equals calls equal share tag and string, so they share a
            /// hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (this.Tag != 3)
                        return this._tag;
                    BtnBkColor.BBCCustom bBCcustom = (BtnBkColor.BBCCustom)this;
                    num = 3;
                    int num1 = -1640531527;
                    string item = bBCcustom.item;
                    int hashCode;
                    if (item != null)
                    {
                        hashCode = item.GetHashCode();
                    }
                    else
                        hashCode = 0;

                    return num1 + (hashCode + (num << 6) + (num >> 2));
                }
                else
                    return 0;
            }

            /// <summary>
            /// Passes F#'s generic comparer, which the overload ignores, so both overloads return
            /// the same number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// comp is never read. It applies the same rules as Equals(BtnBkColor), and `as` turns
            /// an argument of another type into null, which gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    BtnBkColor objA = obj as BtnBkColor;
                    if (objA != null)
                    {
                        int tag1 = this._tag;
                        int tag2 = objA._tag;
                        if (tag1 == tag2)
                        {
                            if (this.Tag != 3)
                                return true;
                            BtnBkColor.BBCCustom bBCcustom = (BtnBkColor.BBCCustom)this;
                            BtnBkColor.BBCCustom bBCcustom1 = (BtnBkColor.BBCCustom)objA;
                            return string.Equals(bBCcustom.item, bBCcustom1.item);
                        }
                        return false;
                    }
                    else
                        return false;
                }
                else
                    return obj == null;
            }

            /// <summary>
            /// True when the tags match and, for tag 3, the strings are equal under ordinal,
            /// case-sensitive string.Equals; a null obj gives false. Example: BBCOn vs BBCOff gives
            /// false, and two NewBBCCustom("x") results give true.
            /// </summary>
            public bool Equals(BtnBkColor obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag1 = this._tag;
                        int tag2 = obj._tag;
                        if (tag1 == tag2)
                        {
                            if (this.Tag != 3)
                                return true;
                            BtnBkColor.BBCCustom bBCcustom = (BtnBkColor.BBCCustom)this;
                            BtnBkColor.BBCCustom bBCcustom1 = (BtnBkColor.BBCCustom)obj;
                            return string.Equals(bBCcustom.item, bBCcustom1.item);
                        }
                        return false;
                    }
                    else
                        return false;
                }
                else
                    return obj == null;
            }

            /// <summary>
            /// `as` maps other types to null, which makes the typed overload return false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return this.Equals(obj as BtnBkColor);
            }

            /// <summary>
            /// The base(3) call is what gives this case its tag; the readonly item keeps the hash
            /// stable while an instance is used as a key.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(BtnBkColor.BtnBkColorCustomDebugView))]
            public class BBCCustom : BtnBkColor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;
                [DebuggerNonUserCode]
                internal BBCCustom(string item) : base(3)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Named by the DebuggerTypeProxy attribute on BBCCustom, so the debugger shows Item
            /// and hides the wrapped object.
            /// </summary>
            [SpecialName]
            internal class BtnBkColorCustomDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal BtnBkColor.BBCCustom _obj;
                [DebuggerNonUserCode]
                public BtnBkColorCustomDebugView(BtnBkColor.BBCCustom obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// View-model state sits in subjects so that bindings and the constructor's subscriptions
        /// see each change; both colour subjects are derived values, recomputed from the other
        /// subjects and never written by the properties.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class OPTBtnVM : MELSALIN.Model.Core.ViewModelBase
        {
            internal Subject<string> nameSub;
            /// <summary>
            /// Both custom colour keys start as None (null stands for None in F# options); each
            /// change to either one recomputes the matching colour subject through the
            /// subscriptions in the constructor.
            /// </summary>
            internal Subject<FSharpOption<string>> _customTxtCSub;
            internal Subject<FSharpOption<string>> _customBkCSub;
            internal Subject<bool> _onSub;
            internal Subject<bool> _visSub;
            internal Subject<bool> _enableSub;
            /// <summary>
            /// Starts false; enable() reads it only when _disableOnExecuting is true, and its
            /// changes are fed to canE in the constructor.
            /// </summary>
            internal Subject<bool> _executingSub;
            internal KVOwner _kvOwner;
            /// <summary>
            /// A plain field, not a subject, so changing it notifies nothing; its new value takes
            /// effect the next time enable() runs.
            /// </summary>
            internal bool _disableOnExecuting;
            internal ICommand _cmd;
            internal Subject<ModelCommonUtil.BtnTxtColor> _txtCSub;
            internal Subject<ModelCommonUtil.BtnBkColor> _bkCSub;
            /// <summary>
            /// Stays 0 until the last line of the main constructor; each property calls FailInit
            /// while it is below 1, so code that runs during construction fails instead of reading
            /// half-built fields.
            /// </summary>
            internal int initCounter;

            /// <summary>
            /// A button named by nameSub that runs asyncF when pressed; while a run is in flight
            /// (and DisableOnExecuting holds) further presses are dropped and the button shows as
            /// disabled. Colours follow enable, on and the custom colour keys.
            /// </summary>
            public OPTBtnVM(Subject<string> nameSub, FSharpAsync<Unit> asyncF)
            {
                // The defaults are no custom keys, off, visible, enabled, not executing and
                // disable-on-executing. They must be set before toCmd and the colour providers
                // below, which receive this and may read them.
                this.nameSub = nameSub;
                this._customTxtCSub = new Subject<FSharpOption<string>>(null);
                this._customBkCSub = new Subject<FSharpOption<string>>(null);
                this._onSub = new Subject<bool>(false);
                this._visSub = new Subject<bool>(true);
                this._enableSub = new Subject<bool>(true);
                this._executingSub = new Subject<bool>(false);
                this._kvOwner = new KVOwner();
                this._disableOnExecuting = true;
                // toCmd takes the can-execute check (EnableCheckFunc, which calls enable()) and
                // the run step built from asyncF, and returns the ICommand together with canE.
                Tuple<ICommand, FSharpFunc<Unit, Unit>> cmdCanE = MELSALIN.Model.Core.VmUtil.toCmd(new ModelCommonUtil.EnableCheckFunc(this), new ModelCommonUtil.StartAsyncOnEvent(this, asyncF));
                this._cmd = cmdCanE.Item1;
                FSharpFunc<Unit, Unit> canE = cmdCanE.Item2;
                // Builds an event over _enableSub's change handlers and feeds it to an adapter
                // around canE; the next line does the same for _executingSub, the other subject
                // that enable() reads.
                CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ModelCommonUtil.AddChangedListener(this._enableSub), new ModelCommonUtil.RemoveChangedListener(this._enableSub), new ModelCommonUtil.CallbackToHandler()), new ModelCommonUtil.CanExecuteAdapter(canE));
                CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ModelCommonUtil.AddChangedHandler(this._executingSub), new ModelCommonUtil.RemoveChangedHandler(this._executingSub), new ModelCommonUtil.CallbackToHandlerConverter()), new ModelCommonUtil.CanExecuteBoolAdapter(canE));
                // txtC and bkC are invoked once here for the initial values and again on each
                // change below; reading current state each time keeps the colour subjects in step
                // with it.
                FSharpFunc<Unit, ModelCommonUtil.BtnTxtColor> txtC = new ModelCommonUtil.TextColorProvider(this);
                FSharpFunc<Unit, ModelCommonUtil.BtnBkColor> bkC = new ModelCommonUtil.BackgroundColorProvider(this);
                this._txtCSub = new Subject<ModelCommonUtil.BtnTxtColor>(txtC.Invoke(null));
                this._bkCSub = new Subject<ModelCommonUtil.BtnBkColor>(bkC.Invoke(null));
                // Each map discards the value and turns a change into a bare Unit tick, so that
                // streams of different types can be merged; the colour is then recomputed from
                // current state, not from the tick.
                IObservable<Unit> enableOb = ObservableModule.Map<bool, Unit>(FuncConvert.FromAction<bool>(_ => { }), this._enableSub.AsObservable());
                IObservable<Unit> onOb = ObservableModule.Map<bool, Unit>(FuncConvert.FromAction<bool>(_ => { }), this._onSub.AsObservable());
                IObservable<Unit> txtOb = ObservableModule.Map<FSharpOption<string>, Unit>(FuncConvert.FromAction<FSharpOption<string>>(_ => { }), this._customTxtCSub.AsObservable());
                IObservable<Unit> bkOb = ObservableModule.Map<FSharpOption<string>, Unit>(FuncConvert.FromAction<FSharpOption<string>>(_ => { }), this._customBkCSub.AsObservable());
                OptimizedClosures.FSharpFunc<IObservable<Unit>, IObservable<Unit>, IObservable<Unit>> merge = new ModelCommonUtil.ObservableMerger();
                // The text colour is recomputed when Enable or the custom text key changes;
                // changes to On or to executing do not trigger it.
                ObservableModule.Add<Unit>(FuncConvert.FromAction<Unit>(_ => this._txtCSub.Value = txtC.Invoke(null)), merge.Invoke(enableOb, txtOb));
                // The background is recomputed when Enable, On or the custom background key
                // changes, but not when executing changes. Example: setting On = true pushes a new
                // bkC result into _bkCSub and leaves _txtCSub as it was.
                ObservableModule.Add<Unit>(FuncConvert.FromAction<Unit>(_ => this._bkCSub.Value = bkC.Invoke(null)), merge.Invoke(merge.Invoke(enableOb, onOb), bkOb));
                // Must stay the last step, since every property fails until this is set.
                this.initCounter = 1;
            }

            /// <summary>
            /// f is not called here; DefaultAsyncBuilder.Delay defers it until the async is run, so
            /// it runs on each run of the command and not during construction.
            /// </summary>
            public OPTBtnVM(Subject<string> nameSub, FSharpFunc<Unit, Unit> f)
                : this(nameSub, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.UnitAsyncAction(f)))
            {
            }

            /// <summary>A tab button named by nameSub, on at first when on holds; a press turns it on.</summary>
            public OPTBtnVM(Subject<string> nameSub, bool on)
                : this(nameSub, new FSharpRef<OPTBtnVM>(null), on)
            {
            }

            /// <summary>
            /// The press action needs the new instance, but this cannot be used in a constructor
            /// initializer, so a ref cell is passed along and filled once chaining has finished. It
            /// must be filled before any press, or contents is null.
            /// </summary>
            OPTBtnVM(Subject<string> nameSub, FSharpRef<OPTBtnVM> self, bool on)
                : this(nameSub, FuncConvert.FromAction<Unit>(_ => self.contents._onSub.Value = true))
            {
                self.contents = this;
                // Set after chaining so that the subscriptions made in the main constructor see
                // it; with on = true, the change from the false default reaches the
                // background-colour subscription.
                this._onSub.Value = on;
            }

            /// <summary>An unnamed button whose press does nothing until its owner sets it up.</summary>
            public OPTBtnVM()
                : this(new Subject<string>(""), FuncConvert.FromAction<Unit>(_ => { }))
            {
            }

            /// <summary>
            /// Each property below checks initCounter first; the Subject-returning ones hand out
            /// the live subject for binding, and the others read or write that subject's Value.
            /// </summary>
            public Subject<bool> OnSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._onSub;
                }
            }

            public Subject<bool> VisibleSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._visSub;
                }
            }

            public Subject<bool> EnableSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._enableSub;
                }
            }

            public Subject<string> NameSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this.nameSub;
                }
            }

            public ICommand Command
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._cmd;
                }
            }

            public Subject<ModelCommonUtil.BtnTxtColor> TxtColorSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._txtCSub;
                }
            }

            public Subject<ModelCommonUtil.BtnBkColor> BkColorSub
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._bkCSub;
                }
            }

            /// <summary>
            /// Writes go straight to _customTxtCSub, the same subject that drives the text-colour
            /// recompute; setting None (null) clears the key.
            /// </summary>
            public FSharpOption<string> CustomTxtColorKeyOpt
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._customTxtCSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._customTxtCSub.Value = value;
                }
            }

            /// <summary>
            /// Writes go to _customBkCSub, which drives the background-colour recompute.
            /// </summary>
            public FSharpOption<string> CustomBkColorKeyOpt
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._customBkCSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._customBkCSub.Value = value;
                }
            }

            /// <summary>
            /// Writes go to _onSub, the subject that the tab press action also sets and that the
            /// background subscription watches.
            /// </summary>
            public bool On
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._onSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._onSub.Value = value;
                }
            }

            public bool Visible
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._visSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._visSub.Value = value;
                }
            }

            /// <summary>
            /// This setter only changes the field and calls nothing else; canE and the colours are
            /// not re-run until Enable or executing changes.
            /// </summary>
            public bool DisableOnExecuting
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._disableOnExecuting;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._disableOnExecuting = value;
                }
            }

            /// <summary>
            /// Writes go to _enableSub, which feeds canE and both colour recomputes.
            /// </summary>
            public bool Enable
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._enableSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    this._enableSub.Value = value;
                }
            }

            public KVOwner KVOwner
            {
                get
                {
                    if (this.initCounter < 1)
                        IntrinsicFunctions.FailInit();
                    return this._kvOwner;
                }
            }

            /// <summary>
            /// The can-execute rule behind the command. With _disableOnExecuting true it needs
            /// enabled and not executing; with it false, enabled alone. Example: Enable = true and
            /// executing = true gives false with the flag on and true with it off.
            /// </summary>
            internal bool enable()
            {
                if (this._disableOnExecuting)
                    return this._enableSub.Value && !this._executingSub.Value;
                return this._enableSub.Value;
            }
        }

        /// <summary>
        /// Wraps enable() as an F# function for toCmd; the argument is ignored, so the result
        /// depends only on the view model's state.
        /// </summary>
        [Serializable]
        internal sealed class EnableCheckFunc : FSharpFunc<object, bool>
        {
            internal EnableCheckFunc(ModelCommonUtil.OPTBtnVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;
            public override bool Invoke(object _arg1)
            {
                return this.@this.enable();
            }
        }

        /// <summary>
        /// Does no work and finishes the activation at once by passing unit to OnSuccess.
        /// </summary>
        [Serializable]
        internal sealed class AsyncContinuationFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncContinuationFunc()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Each call builds a new async around AsyncContinuationFunc, one that completes
        /// immediately with unit when run.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBodyFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncBodyFunc()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new ModelCommonUtil.AsyncContinuationFunc());
            }
        }
    }
}
