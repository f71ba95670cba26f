/*
 * Defines ViewMessage, a value type with 32 cases numbered 0 to 31 whose names speak of
 * navigation, popups, dialogs, pickers and notifications; the type only carries data and performs
 * none of those actions itself. A single integer tag tells the cases apart. The nine cases without
 * data are shared objects held in static fields, and the other 23 are nested subclasses whose
 * internal constructors pass their own number to the base and store their arguments in readonly
 * fields. Callers outside the assembly build values through the static getters and New* factories,
 * test them with the Is* properties or a switch on Tag against the Tags constants, then cast to
 * the nested subclass to read its fields. ToString and the debugger display render values through
 * F# structured formatting, and one proxy class per data-carrying case gives the debugger a field
 * view.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MELSALIN.Model.Core;
namespace MELSALIN.Model
{
  /// <summary>
  /// CompilationMapping with SumType is what FSharp.Reflection, imported here, reads to recognise
  /// the class as a union, and the UnionCase and Field attributes on members name each case and
  /// field position. StructLayout Auto leaves field order to the runtime, and each nested case
  /// class carries Serializable as well. Equals and GetHashCode are not overridden in this class,
  /// so two values compare equal only when they are the same instance; the data-free cases pass
  /// that test because their getters always hand back one shared object.
  /// </summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [Serializable]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public class ViewMessage 
  {
    /// <summary>
    /// Case number from 0 to 31, set once in the constructor and never changed. It is the only data
    /// the base class keeps, so Tag, every Is* property and any switch depend on it alone; for
    /// example, VMAlert's constructor passes 17, and so IsVMAlert is true for it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Shared instance for case 0. Static readonly fields are built once when the type initializes,
    /// so every read of VMNone yields this same object and a reference comparison against it works.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMNone = new ViewMessage(0);

    /// <summary>
    /// Case 1 has no data, so one object with tag 1 serves all callers.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMClosePopup = new ViewMessage(1);

    /// <summary>
    /// Case 8 also has no data, so one object serves all callers. Its number sits between cases 7
    /// and 9, which carry fields, because numbering follows case order and not whether a case is a
    /// singleton.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMPopToRoot = new ViewMessage(8);

    /// <summary>
    /// Singleton for case 13, the data-free counterpart of the show call at case 11.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMCloseTopmostPopup = new ViewMessage(13);

    /// <summary>
    /// Singleton for case 14; case 15 directly below is the other data-free menu case.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMShowHamburgerMenu = new ViewMessage(14);

    /// <summary>
    /// Singleton for case 15.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMCloseHamburgerMenu = new ViewMessage(15);

    /// <summary>
    /// Singleton for case 21, the data-free partner of case 20, which carries text and a
    /// NotifyType.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMHideNotify = new ViewMessage(21);

    /// <summary>
    /// Singleton for case 26. Case 27 has the same name stem but carries a follow-up message, so it
    /// is built fresh on each call instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMCloseOverwrapFromContent = new ViewMessage(26);

    /// <summary>
    /// Singleton for case 31, the last case; its partner, case 30, carries two view models.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ViewMessage _unique_VMCloseCoachMark = new ViewMessage(31);

    /// <summary>
    /// Stores the tag without checking it. Because it is internal, only this assembly can call it
    /// directly. A call such as new ViewMessage(4) would give an object whose IsVMNavigateTo is
    /// true but which cannot be cast to VMNavigateTo, so tags of cases with fields must come only
    /// through their subclass constructors for post-switch casts to succeed.
    /// </summary>
    [DebuggerNonUserCode]
    internal ViewMessage(int _tag)
    {
      this._tag = _tag;
    }

    /// <summary>
    /// Returns the shared case-0 object instead of allocating. The UnionCase attribute on the
    /// getter tells F# reflection which case number this property stands for.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMNone
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => _unique_VMNone;
    }

    /// <summary>
    /// Compares Tag with 0 rather than testing reference identity with the singleton, so it holds
    /// for any object built with tag 0.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMNone
    {
      [DebuggerNonUserCode] get => Tag == 0;
    }

    /// <summary>
    /// Returns the one shared object with tag 1, so repeated reads are reference-equal.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMClosePopup
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_VMClosePopup;
    }

    /// <summary>
    /// True exactly when Tag is 1; no cast is needed afterwards because case 1 has no fields.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMClosePopup
    {
      [DebuggerNonUserCode] get => Tag == 1;
    }

    /// <summary>
    /// Builds a new VMCloseAllPopup with tag 2 on every call. The option can wrap another
    /// ViewMessage, so values nest. In .NET an F# None option is represented as null, so passing
    /// null here means None and is not an error.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static ViewMessage NewVMCloseAllPopup(FSharpOption<ViewMessage> _nextVMsgOpt) => new ViewMessage.VMCloseAllPopup(_nextVMsgOpt);

    /// <summary>
    /// When true for a value built by NewVMCloseAllPopup, a cast to ViewMessage.VMCloseAllPopup
    /// succeeds and nextVMsgOpt can be read.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseAllPopup
    {
      [DebuggerNonUserCode] get => Tag == 2;
    }

    /// <summary>
    /// Wraps a ViewModelBase reference as case 3. The reference is stored as given, with no null
    /// check, and the message keeps that view model reachable for as long as the message itself is
    /// held.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static ViewMessage NewVMCloseUntil(ViewModelBase _vm) => new ViewMessage.VMCloseUntil(_vm);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseUntil
    {
      [DebuggerNonUserCode] get => Tag == 3;
    }

    /// <summary>
    /// Case 4 keeps the caller's string array itself, not a copy. Changing the array's elements
    /// after this call changes what uiKey later returns. Null and empty arrays are accepted without
    /// a check.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static ViewMessage NewVMNavigateTo(string[] _uiKey) => new ViewMessage.VMNavigateTo(_uiKey);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMNavigateTo
    {
      [DebuggerNonUserCode] get => Tag == 4;
    }

    /// <summary>
    /// Case 5 carries only a view model; case 6 below adds two flags to the same kind of payload.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static ViewMessage NewVMShowAsNavPush(ViewModelBase _vm) => new ViewMessage.VMShowAsNavPush(_vm);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsNavPush
    {
      [DebuggerNonUserCode] get => Tag == 5;
    }

    /// <summary>
    /// Case 6 stores its booleans in order, animate then ignoreTopmost. Both are bool, so swapping
    /// the arguments still compiles; named arguments keep callers from mixing them up.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    public static ViewMessage NewVMShowAsNavPush2(ViewModelBase _vm, bool _animate, bool _ignoreTopmost) => new ViewMessage.VMShowAsNavPush2(_vm, _animate, _ignoreTopmost);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsNavPush2
    {
      [DebuggerNonUserCode] get => Tag == 6;
    }

    /// <summary>
    /// Case 7 takes uiKey as one string, unlike the string arrays in cases 4, 16 and 28, so moving
    /// a key between these cases needs a conversion.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
    public static ViewMessage NewVMShowAsNavPushThenNavigateTo(
      ViewModelBase _vm,
      string _uiKey,
      bool _ignoreTopmost)
    {
      return new ViewMessage.VMShowAsNavPushThenNavigateTo(_vm, _uiKey, _ignoreTopmost);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsNavPushThenNavigateTo
    {
      [DebuggerNonUserCode] get => Tag == 7;
    }

    /// <summary>
    /// Returns the shared tag-8 object; each read yields the same reference.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMPopToRoot
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get => _unique_VMPopToRoot;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMPopToRoot
    {
      [DebuggerNonUserCode] get => Tag == 8;
    }

    /// <summary>
    /// Case 9 carries one field. Case 10 holds the same view model plus wrapByNav and animate.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
    public static ViewMessage NewVMShowAsPopup(ViewModelBase _vm) => new ViewMessage.VMShowAsPopup(_vm);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsPopup
    {
      [DebuggerNonUserCode] get => Tag == 9;
    }

    /// <summary>
    /// Parameter order for case 10 is view model, wrapByNav, animate. Here animate is the third
    /// field, whereas in case 6 it is the second, so copying argument lists between the two
    /// factories misplaces it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
    public static ViewMessage NewVMShowAsPopup2(ViewModelBase _vm, bool _wrapByNav, bool _animate) => new ViewMessage.VMShowAsPopup2(_vm, _wrapByNav, _animate);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsPopup2
    {
      [DebuggerNonUserCode] get => Tag == 10;
    }

    /// <summary>
    /// Case 11 has the most fields of any case: five. handledFOpt is an optional unit-to-unit
    /// function. None arrives as null; for Some f, the call is f.Invoke(null), because F#
    /// represents the unit value as null in .NET. Nothing in this type invokes it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
    public static ViewMessage NewVMShowAsTopmostPopup(
      ViewModelBase _vm,
      bool _wrapByNav,
      bool _animate,
      bool _disableCloseByBackBtn,
      FSharpOption<FSharpFunc<Unit, Unit>> _handledFOpt)
    {
      return new ViewMessage.VMShowAsTopmostPopup(_vm, _wrapByNav, _animate, _disableCloseByBackBtn, _handledFOpt);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowAsTopmostPopup
    {
      [DebuggerNonUserCode] get => Tag == 11;
    }

    /// <summary>
    /// Case 12 stores an F# async computation. Building the message does not start it; it runs only
    /// if whoever receives the message starts it, for example with Async.Start.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
    public static ViewMessage NewVMDoIfNoTopmostPopup(FSharpAsync<Unit> _f) => new ViewMessage.VMDoIfNoTopmostPopup(_f);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMDoIfNoTopmostPopup
    {
      [DebuggerNonUserCode] get => Tag == 12;
    }

    /// <summary>
    /// Returns the shared tag-13 object.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMCloseTopmostPopup
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get => _unique_VMCloseTopmostPopup;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseTopmostPopup
    {
      [DebuggerNonUserCode] get => Tag == 13;
    }

    /// <summary>
    /// Returns the shared tag-14 object.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMShowHamburgerMenu
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get => _unique_VMShowHamburgerMenu;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowHamburgerMenu
    {
      [DebuggerNonUserCode] get => Tag == 14;
    }

    /// <summary>
    /// Returns the shared tag-15 object.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMCloseHamburgerMenu
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get => _unique_VMCloseHamburgerMenu;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseHamburgerMenu
    {
      [DebuggerNonUserCode] get => Tag == 15;
    }

    /// <summary>
    /// Case 16 holds a string array by reference, like case 4. The two share a field type but
    /// differ in tag and subclass, so a switch must handle each one on its own.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
    public static ViewMessage NewVMClosePopupThenNavigateTo(string[] _uiKey) => new ViewMessage.VMClosePopupThenNavigateTo(_uiKey);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMClosePopupThenNavigateTo
    {
      [DebuggerNonUserCode] get => Tag == 16;
    }

    /// <summary>
    /// Case 17 holds message text, a button label and okF, a unit-to-unit function. All three are
    /// stored unchecked, and okF is only held here, never called.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
    public static ViewMessage NewVMAlert(
      string _message,
      string _btnS,
      FSharpFunc<Unit, Unit> _okF)
    {
      return new ViewMessage.VMAlert(_message, _btnS, _okF);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMAlert
    {
      [DebuggerNonUserCode] get => Tag == 17;
    }

    /// <summary>
    /// Case 18 carries two labels and two callbacks: cont takes a bool and exnf takes an Exception.
    /// Which bool is passed, and whether either callback runs, is left to the code that handles the
    /// message; this type calls neither.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
    public static ViewMessage NewVMConfirm(
      string _message,
      string _okBtnS,
      string _cancelBtnS,
      FSharpFunc<bool, Unit> _cont,
      FSharpFunc<Exception, Unit> _exnf)
    {
      return new ViewMessage.VMConfirm(_message, _okBtnS, _cancelBtnS, _cont, _exnf);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMConfirm
    {
      [DebuggerNonUserCode] get => Tag == 18;
    }

    /// <summary>
    /// Case 19 takes an array in which each entry is a System.Tuple: Item1 is a string, Item2 a
    /// unit-to-unit function and Item3 a bool. The array is kept by reference, may be empty and is
    /// not checked for null. exnf is stored the same way as in case 18.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
    public static ViewMessage NewVMSelectAction(
      string _message,
      Tuple<string, FSharpFunc<Unit, Unit>, bool>[] _actions,
      FSharpFunc<Exception, Unit> _exnf)
    {
      return new ViewMessage.VMSelectAction(_message, _actions, _exnf);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMSelectAction
    {
      [DebuggerNonUserCode] get => Tag == 19;
    }

    /// <summary>
    /// Case 20 pairs text with a NotifyType from MELSALIN.Model.Core. Both are stored as given.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
    public static ViewMessage NewVMShowNotify(string _msg, NotifyType _nType) => new ViewMessage.VMShowNotify(_msg, _nType);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowNotify
    {
      [DebuggerNonUserCode] get => Tag == 20;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMHideNotify
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 21)] get => _unique_VMHideNotify;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMHideNotify
    {
      [DebuggerNonUserCode] get => Tag == 21;
    }

    /// <summary>
    /// Case 22 stores a PickSet. Case 23 has the same shape with a PickTimeSet, so the two differ
    /// in both tag and field type.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
    public static ViewMessage NewVMSelect(PickSet _pSet) => new ViewMessage.VMSelect(_pSet);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMSelect
    {
      [DebuggerNonUserCode] get => Tag == 22;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
    public static ViewMessage NewVMSelectTime(PickTimeSet _pSet) => new ViewMessage.VMSelectTime(_pSet);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMSelectTime
    {
      [DebuggerNonUserCode] get => Tag == 23;
    }

    /// <summary>
    /// Case 24 takes the content view model first, then the container. Cases 25 and 30 use the same
    /// two-view-model shape, so at run time only the tag or the subclass tells them apart, never
    /// the fields.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 24)]
    public static ViewMessage NewVMOverwrap(
      ViewModelBase _contentVM,
      ViewModelBase _containerVM)
    {
      return new ViewMessage.VMOverwrap(_contentVM, _containerVM);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMOverwrap
    {
      [DebuggerNonUserCode] get => Tag == 24;
    }

    /// <summary>
    /// Case 25 has the same parameter order as case 24: content, then container.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 25)]
    public static ViewMessage NewVMOverwrapWithCurrentV(
      ViewModelBase _contentVM,
      ViewModelBase _containerVM)
    {
      return new ViewMessage.VMOverwrapWithCurrentV(_contentVM, _containerVM);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMOverwrapWithCurrentV
    {
      [DebuggerNonUserCode] get => Tag == 25;
    }

    /// <summary>
    /// Returns the shared tag-26 object; case 27 is the variant that carries a follow-up message.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMCloseOverwrapFromContent
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 26)] get => _unique_VMCloseOverwrapFromContent;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseOverwrapFromContent
    {
      [DebuggerNonUserCode] get => Tag == 26;
    }

    /// <summary>
    /// Case 27 nests another ViewMessage that is not wrapped in an option, though null is still
    /// accepted. Nesting has no fixed limit: a case 27 may hold another case 27 or a VMMessages
    /// batch, so code that follows nextVMsg should expect more than one level.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 27)]
    public static ViewMessage NewVMCloseOverwrapFromContentThen(ViewMessage _nextVMsg) => new ViewMessage.VMCloseOverwrapFromContentThen(_nextVMsg);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseOverwrapFromContentThen
    {
      [DebuggerNonUserCode] get => Tag == 27;
    }

    /// <summary>
    /// Case 28 takes a page key string, a bool and a string array, in that order. All three are
    /// stored as given, and the array is held by reference.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 28)]
    public static ViewMessage NewVMSwitchPageThenNavigateTo(
      string _pageKey,
      bool _activateLastActive,
      string[] _uiKey)
    {
      return new ViewMessage.VMSwitchPageThenNavigateTo(_pageKey, _activateLastActive, _uiKey);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMSwitchPageThenNavigateTo
    {
      [DebuggerNonUserCode] get => Tag == 28;
    }

    /// <summary>
    /// Case 29 groups messages in an immutable F# list. The list may be empty and may contain other
    /// VMMessages values, so reaching every contained message requires recursion.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 29)]
    public static ViewMessage NewVMMessages(FSharpList<ViewMessage> _msgs) => new ViewMessage.VMMessages(_msgs);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMMessages
    {
      [DebuggerNonUserCode] get => Tag == 29;
    }

    /// <summary>
    /// Case 30 has the same content-then-container order as cases 24 and 25.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 30)]
    public static ViewMessage NewVMShowCoachMark(
      ViewModelBase _contentVM,
      ViewModelBase _containerVM)
    {
      return new ViewMessage.VMShowCoachMark(_contentVM, _containerVM);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMShowCoachMark
    {
      [DebuggerNonUserCode] get => Tag == 30;
    }

    /// <summary>
    /// Returns the shared tag-31 object, the highest tag in use.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ViewMessage VMCloseCoachMark
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 31)] get => _unique_VMCloseCoachMark;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsVMCloseCoachMark
    {
      [DebuggerNonUserCode] get => Tag == 31;
    }

    /// <summary>
    /// Public read-only view of _tag, which every Is* property compares against. A switch on it
    /// with the Tags constants picks a case in one step; for example, Tag 27 means the value can be
    /// cast to VMCloseOverwrapFromContentThen to read nextVMsg.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode] get => _tag;
    }

    /// <summary>
    /// The case tags as F# names them, for a switch on Tag.
    /// </summary>
    public static class Tags
    {
      /// <summary>
      /// Each constant equals the number that the matching getter or subclass constructor passes to
      /// the base: VMAlert is 17, and the VMAlert subclass calls base(17). Renumbering one side
      /// without the other would break every switch written against these constants.
      /// </summary>
      public const int VMNone = 0;
      public const int VMClosePopup = 1;
      public const int VMCloseAllPopup = 2;
      public const int VMCloseUntil = 3;
      public const int VMNavigateTo = 4;
      public const int VMShowAsNavPush = 5;
      public const int VMShowAsNavPush2 = 6;
      public const int VMShowAsNavPushThenNavigateTo = 7;
      /// <summary>
      /// The jump from 1 to 8 between singleton cases is filled by the data-carrying cases 2 to 7,
      /// so these constants are contiguous from 0 to 31.
      /// </summary>
      public const int VMPopToRoot = 8;
      public const int VMShowAsPopup = 9;
      public const int VMShowAsPopup2 = 10;
      public const int VMShowAsTopmostPopup = 11;
      public const int VMDoIfNoTopmostPopup = 12;
      public const int VMCloseTopmostPopup = 13;
      public const int VMShowHamburgerMenu = 14;
      public const int VMCloseHamburgerMenu = 15;
      public const int VMClosePopupThenNavigateTo = 16;
      public const int VMAlert = 17;
      public const int VMConfirm = 18;
      public const int VMSelectAction = 19;
      public const int VMShowNotify = 20;
      public const int VMHideNotify = 21;
      public const int VMSelect = 22;
      public const int VMSelectTime = 23;
      public const int VMOverwrap = 24;
      public const int VMOverwrapWithCurrentV = 25;
      public const int VMCloseOverwrapFromContent = 26;
      public const int VMCloseOverwrapFromContentThen = 27;
      public const int VMSwitchPageThenNavigateTo = 28;
      public const int VMMessages = 29;
      public const int VMShowCoachMark = 30;
      public const int VMCloseCoachMark = 31;
    }

    /// <summary>
    /// Feeds the DebuggerDisplay attributes on this class and on each case class, where nq drops
    /// the surrounding quotes. It formats with %+0.8A, while ToString below uses plain %+A.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // PrintFormatToString turns the format into a function, and Invoke applies that function to
      // this; the resulting string is returned as object.
      return (object) ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ViewMessage, string>>((PrintfFormat<FSharpFunc<ViewMessage, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<ViewMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// Formats the whole value with F# %+A structured printing, so nested payloads, such as the
    /// list in VMMessages or the next message in VMCloseOverwrapFromContentThen, appear in the same
    /// text.
    /// </summary>
    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ViewMessage, string>>((PrintfFormat<FSharpFunc<ViewMessage, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<ViewMessage, string>, Unit, string, string, ViewMessage>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Holds the case-2 payload. Outside this assembly, instances come only from
    /// NewVMCloseAllPopup, because the constructor is internal. The debugger shows
    /// VMCloseAllPopupProxy in place of the hidden field.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMCloseAllPopupProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMCloseAllPopup : ViewMessage
    {
      /// <summary>
      /// None is stored as null here, so a null value is valid and means no follow-up message.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<ViewMessage> _nextVMsgOpt;

      /// <summary>
      /// base(2) fixes the tag, so Tag reads 2 for every instance of this class.
      /// </summary>
      [DebuggerNonUserCode]
      internal VMCloseAllPopup(FSharpOption<ViewMessage> _nextVMsgOpt)
        : base(2)
      {
        this._nextVMsgOpt = _nextVMsgOpt;
      }

      /// <summary>
      /// The Field attribute's numbers (2, 0) give the case number and the field's position within
      /// it, which F# reflection uses to order fields.
      /// </summary>
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public FSharpOption<ViewMessage> nextVMsgOpt
      {
        [DebuggerNonUserCode] get => this._nextVMsgOpt;
      }
    }

    /// <summary>
    /// Holds the case-3 payload. The field is readonly, but that only stops reassignment; the view
    /// model it points to can still change.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMCloseUntilProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMCloseUntil : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;

      /// <summary>
      /// base(3) sets the tag before the view model is stored.
      /// </summary>
      [DebuggerNonUserCode]
      internal VMCloseUntil(ViewModelBase _vm)
        : base(3)
      {
        this._vm = _vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }
    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMNavigateToProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMNavigateTo : ViewMessage
    {
      /// <summary>
      /// Readonly only prevents reassigning the field. The array elements stay writable through
      /// uiKey, which returns the same array.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string[] _uiKey;

      /// <summary>
      /// base(4) ties this class to tag 4; IsVMNavigateTo is true for every instance.
      /// </summary>
      [DebuggerNonUserCode]
      internal VMNavigateTo(string[] _uiKey)
        : base(4)
      {
        this._uiKey = _uiKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._uiKey;
      }
    }

    /// <summary>
    /// Holds the case-5 payload, a single view model.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsNavPushProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsNavPush : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;

      [DebuggerNonUserCode]
      internal VMShowAsNavPush(ViewModelBase _vm)
        : base(5)
      {
        this._vm = _vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }
    }

    /// <summary>
    /// Holds case 6's three fields. Their positions 0, 1 and 2 match the Field attributes (6,0),
    /// (6,1) and (6,2) and the factory's parameter order.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsNavPush2Proxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsNavPush2 : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _animate;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _ignoreTopmost;

      /// <summary>
      /// Assigns the fields in declaration order after base(6); none depends on another.
      /// </summary>
      [DebuggerNonUserCode]
      internal VMShowAsNavPush2(ViewModelBase _vm, bool _animate, bool _ignoreTopmost)
        : base(6)
      {
        this._vm = _vm;
        this._animate = _animate;
        this._ignoreTopmost = _ignoreTopmost;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._animate;
      }

      /// <summary>
      /// Field position (6,2) marks ignoreTopmost as the third field of case 6.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
      [DebuggerNonUserCode]
      public bool ignoreTopmost
      {
        [DebuggerNonUserCode] get => this._ignoreTopmost;
      }
    }

    /// <summary>
    /// Holds case 7: a view model, a single-string uiKey and ignoreTopmost, at field positions 0 to
    /// 2.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsNavPushThenNavigateToProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsNavPushThenNavigateTo : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;
      /// <summary>
      /// A plain string here, so uiKey on case 7 cannot be passed where a string array is expected.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _uiKey;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _ignoreTopmost;

      [DebuggerNonUserCode]
      internal VMShowAsNavPushThenNavigateTo(
        ViewModelBase _vm,
        string _uiKey,
        bool _ignoreTopmost)
        : base(7)
      {
        this._vm = _vm;
        this._uiKey = _uiKey;
        this._ignoreTopmost = _ignoreTopmost;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 1)]
      public string uiKey
      {
        [DebuggerNonUserCode] get => this._uiKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 2)]
      public bool ignoreTopmost
      {
        [DebuggerNonUserCode] get => this._ignoreTopmost;
      }
    }

    /// <summary>
    /// Holds the case-9 payload, a single view model.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsPopupProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsPopup : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;

      [DebuggerNonUserCode]
      internal VMShowAsPopup(ViewModelBase _vm)
        : base(9)
      {
        this._vm = _vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }
    }

    /// <summary>
    /// Holds case 10's three fields, at Field positions 0 to 2.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsPopup2Proxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsPopup2 : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _wrapByNav;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _animate;

      [DebuggerNonUserCode]
      internal VMShowAsPopup2(ViewModelBase _vm, bool _wrapByNav, bool _animate)
        : base(10)
      {
        this._vm = _vm;
        this._wrapByNav = _wrapByNav;
        this._animate = _animate;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 1)]
      public bool wrapByNav
      {
        [DebuggerNonUserCode] get => this._wrapByNav;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 2)]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._animate;
      }
    }

    /// <summary>
    /// Holds case 11's five fields, at positions 0 to 4; handledFOpt is last, at (11,4).
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowAsTopmostPopupProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowAsTopmostPopup : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _vm;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _wrapByNav;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _animate;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _disableCloseByBackBtn;
      /// <summary>
      /// Two layers of option: the field is null for None, and for Some it wraps an FSharpFunc
      /// whose Invoke takes null as the unit argument.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<FSharpFunc<Unit, Unit>> _handledFOpt;

      /// <summary>
      /// base(11) runs first, then all five arguments are stored in parameter order without checks.
      /// </summary>
      [DebuggerNonUserCode]
      internal VMShowAsTopmostPopup(
        ViewModelBase _vm,
        bool _wrapByNav,
        bool _animate,
        bool _disableCloseByBackBtn,
        FSharpOption<FSharpFunc<Unit, Unit>> _handledFOpt)
        : base(11)
      {
        this._vm = _vm;
        this._wrapByNav = _wrapByNav;
        this._animate = _animate;
        this._disableCloseByBackBtn = _disableCloseByBackBtn;
        this._handledFOpt = _handledFOpt;
      }

      [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 1)]
      public bool wrapByNav
      {
        [DebuggerNonUserCode] get => this._wrapByNav;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 2)]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._animate;
      }

      [CompilationMapping(SourceConstructFlags.Field, 11, 3)]
      [DebuggerNonUserCode]
      public bool disableCloseByBackBtn
      {
        [DebuggerNonUserCode] get => this._disableCloseByBackBtn;
      }

      [CompilationMapping(SourceConstructFlags.Field, 11, 4)]
      [DebuggerNonUserCode]
      public FSharpOption<FSharpFunc<Unit, Unit>> handledFOpt
      {
        [DebuggerNonUserCode] get => this._handledFOpt;
      }
    }

    /// <summary>
    /// Holds case 12's async computation unstarted. Reading f does not run it, and each start of
    /// the same computation runs its body again from the beginning.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMDoIfNoTopmostPopupProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMDoIfNoTopmostPopup : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpAsync<Unit> _f;

      [DebuggerNonUserCode]
      internal VMDoIfNoTopmostPopup(FSharpAsync<Unit> _f)
        : base(12)
      {
        this._f = _f;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
      public FSharpAsync<Unit> f
      {
        [DebuggerNonUserCode] get => this._f;
      }
    }

    /// <summary>
    /// Holds case 16's string array, shared with the caller in the same way as case 4's.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMClosePopupThenNavigateToProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMClosePopupThenNavigateTo : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string[] _uiKey;

      [DebuggerNonUserCode]
      internal VMClosePopupThenNavigateTo(string[] _uiKey)
        : base(16)
      {
        this._uiKey = _uiKey;
      }

      [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
      [DebuggerNonUserCode]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._uiKey;
      }
    }

    /// <summary>
    /// Holds case 17's three fields, at Field positions 0 to 2: message, btnS, okF.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMAlertProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMAlert : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _message;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _btnS;
      /// <summary>
      /// Invoke(null) runs this function; it returns unit, so any result has to leave through state
      /// the function captured.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Unit, Unit> _okF;

      [DebuggerNonUserCode]
      internal VMAlert(string _message, string _btnS, FSharpFunc<Unit, Unit> _okF)
        : base(17)
      {
        this._message = _message;
        this._btnS = _btnS;
        this._okF = _okF;
      }

      [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
      [DebuggerNonUserCode]
      public string message
      {
        [DebuggerNonUserCode] get => this._message;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 17, 1)]
      public string btnS
      {
        [DebuggerNonUserCode] get => this._btnS;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 17, 2)]
      public FSharpFunc<Unit, Unit> okF
      {
        [DebuggerNonUserCode] get => this._okF;
      }
    }

    /// <summary>
    /// Holds case 18's five fields. The order message, okBtnS, cancelBtnS, cont, exnf matches Field
    /// positions 0 to 4.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMConfirmProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMConfirm : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _message;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _okBtnS;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _cancelBtnS;
      /// <summary>
      /// Takes a bool and returns unit; from C# it is called as cont.Invoke(true) or
      /// cont.Invoke(false).
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<bool, Unit> _cont;
      /// <summary>
      /// Takes an Exception and returns unit; it is stored only and is not called anywhere in this
      /// type.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Exception, Unit> _exnf;

      [DebuggerNonUserCode]
      internal VMConfirm(
        string _message,
        string _okBtnS,
        string _cancelBtnS,
        FSharpFunc<bool, Unit> _cont,
        FSharpFunc<Exception, Unit> _exnf)
        : base(18)
      {
        this._message = _message;
        this._okBtnS = _okBtnS;
        this._cancelBtnS = _cancelBtnS;
        this._cont = _cont;
        this._exnf = _exnf;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
      public string message
      {
        [DebuggerNonUserCode] get => this._message;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 1)]
      public string okBtnS
      {
        [DebuggerNonUserCode] get => this._okBtnS;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 2)]
      public string cancelBtnS
      {
        [DebuggerNonUserCode] get => this._cancelBtnS;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 3)]
      public FSharpFunc<bool, Unit> cont
      {
        [DebuggerNonUserCode] get => this._cont;
      }

      [CompilationMapping(SourceConstructFlags.Field, 18, 4)]
      [DebuggerNonUserCode]
      public FSharpFunc<Exception, Unit> exnf
      {
        [DebuggerNonUserCode] get => this._exnf;
      }
    }

    /// <summary>
    /// Holds case 19's three fields: message, the action array and exnf.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMSelectActionProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMSelectAction : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _message;
      /// <summary>
      /// Each entry is kept by reference. For example, actions[0].Item2.Invoke(null) would run the
      /// first entry's function, and on an empty array that index would throw
      /// IndexOutOfRangeException.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Tuple<string, FSharpFunc<Unit, Unit>, bool>[] _actions;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Exception, Unit> _exnf;

      [DebuggerNonUserCode]
      internal VMSelectAction(
        string _message,
        Tuple<string, FSharpFunc<Unit, Unit>, bool>[] _actions,
        FSharpFunc<Exception, Unit> _exnf)
        : base(19)
      {
        this._message = _message;
        this._actions = _actions;
        this._exnf = _exnf;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
      public string message
      {
        [DebuggerNonUserCode] get => this._message;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 19, 1)]
      public Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions
      {
        [DebuggerNonUserCode] get => this._actions;
      }

      [CompilationMapping(SourceConstructFlags.Field, 19, 2)]
      [DebuggerNonUserCode]
      public FSharpFunc<Exception, Unit> exnf
      {
        [DebuggerNonUserCode] get => this._exnf;
      }
    }

    /// <summary>
    /// Holds case 20's text and NotifyType, at positions 0 and 1.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowNotifyProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowNotify : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _msg;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly NotifyType _nType;

      [DebuggerNonUserCode]
      internal VMShowNotify(string _msg, NotifyType _nType)
        : base(20)
      {
        this._msg = _msg;
        this._nType = _nType;
      }

      [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
      [DebuggerNonUserCode]
      public string msg
      {
        [DebuggerNonUserCode] get => this._msg;
      }

      [CompilationMapping(SourceConstructFlags.Field, 20, 1)]
      [DebuggerNonUserCode]
      public NotifyType nType
      {
        [DebuggerNonUserCode] get => this._nType;
      }
    }

    /// <summary>
    /// Holds case 22's PickSet.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMSelectProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMSelect : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly PickSet _pSet;

      [DebuggerNonUserCode]
      internal VMSelect(PickSet _pSet)
        : base(22)
      {
        this._pSet = _pSet;
      }

      [CompilationMapping(SourceConstructFlags.Field, 22, 0)]
      [DebuggerNonUserCode]
      public PickSet pSet
      {
        [DebuggerNonUserCode] get => this._pSet;
      }
    }

    /// <summary>
    /// Holds case 23's PickTimeSet; same layout as VMSelect with a different field type.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMSelectTimeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMSelectTime : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly PickTimeSet _pSet;

      [DebuggerNonUserCode]
      internal VMSelectTime(PickTimeSet _pSet)
        : base(23)
      {
        this._pSet = _pSet;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 23, 0)]
      public PickTimeSet pSet
      {
        [DebuggerNonUserCode] get => this._pSet;
      }
    }

    /// <summary>
    /// Holds case 24: contentVM is field 0 and containerVM field 1, the same order used by cases 25
    /// and 30.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMOverwrapProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMOverwrap : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _contentVM;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _containerVM;

      [DebuggerNonUserCode]
      internal VMOverwrap(ViewModelBase _contentVM, ViewModelBase _containerVM)
        : base(24)
      {
        this._contentVM = _contentVM;
        this._containerVM = _containerVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 24, 0)]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._contentVM;
      }

      [CompilationMapping(SourceConstructFlags.Field, 24, 1)]
      [DebuggerNonUserCode]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._containerVM;
      }
    }

    /// <summary>
    /// Holds case 25's two view models, in the same order as VMOverwrap.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMOverwrapWithCurrentVProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMOverwrapWithCurrentV : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _contentVM;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _containerVM;

      [DebuggerNonUserCode]
      internal VMOverwrapWithCurrentV(ViewModelBase _contentVM, ViewModelBase _containerVM)
        : base(25)
      {
        this._contentVM = _contentVM;
        this._containerVM = _containerVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 25, 0)]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._contentVM;
      }

      [CompilationMapping(SourceConstructFlags.Field, 25, 1)]
      [DebuggerNonUserCode]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._containerVM;
      }
    }

    /// <summary>
    /// Holds case 27's follow-up message; because it is a ViewMessage, it can be any case,
    /// including another VMCloseOverwrapFromContentThen.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMCloseOverwrapFromContentThenProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMCloseOverwrapFromContentThen : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewMessage _nextVMsg;

      [DebuggerNonUserCode]
      internal VMCloseOverwrapFromContentThen(ViewMessage _nextVMsg)
        : base(27)
      {
        this._nextVMsg = _nextVMsg;
      }

      [CompilationMapping(SourceConstructFlags.Field, 27, 0)]
      [DebuggerNonUserCode]
      public ViewMessage nextVMsg
      {
        [DebuggerNonUserCode] get => this._nextVMsg;
      }
    }

    /// <summary>
    /// Holds case 28's page key, flag and string array, at positions 0 to 2.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMSwitchPageThenNavigateToProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMSwitchPageThenNavigateTo : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string _pageKey;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _activateLastActive;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string[] _uiKey;

      [DebuggerNonUserCode]
      internal VMSwitchPageThenNavigateTo(
        string _pageKey,
        bool _activateLastActive,
        string[] _uiKey)
        : base(28)
      {
        this._pageKey = _pageKey;
        this._activateLastActive = _activateLastActive;
        this._uiKey = _uiKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 28, 0)]
      public string pageKey
      {
        [DebuggerNonUserCode] get => this._pageKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 28, 1)]
      public bool activateLastActive
      {
        [DebuggerNonUserCode] get => this._activateLastActive;
      }

      [CompilationMapping(SourceConstructFlags.Field, 28, 2)]
      [DebuggerNonUserCode]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._uiKey;
      }
    }

    /// <summary>
    /// Holds case 29's list. The list itself cannot change after creation, though the messages
    /// inside it may still hold mutable arrays.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMMessagesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMMessages : ViewMessage
    {
      /// <summary>
      /// An empty F# list is a valid value here, giving a batch with no messages.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<ViewMessage> _msgs;

      [DebuggerNonUserCode]
      internal VMMessages(FSharpList<ViewMessage> _msgs)
        : base(29)
      {
        this._msgs = _msgs;
      }

      [CompilationMapping(SourceConstructFlags.Field, 29, 0)]
      [DebuggerNonUserCode]
      public FSharpList<ViewMessage> msgs
      {
        [DebuggerNonUserCode] get => this._msgs;
      }
    }

    /// <summary>
    /// Holds case 30's two view models, in the same content-then-container order as cases 24 and
    /// 25.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (ViewMessage.VMShowCoachMarkProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class VMShowCoachMark : ViewMessage
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _contentVM;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ViewModelBase _containerVM;

      [DebuggerNonUserCode]
      internal VMShowCoachMark(ViewModelBase _contentVM, ViewModelBase _containerVM)
        : base(30)
      {
        this._contentVM = _contentVM;
        this._containerVM = _containerVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 30, 0)]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._contentVM;
      }

      [CompilationMapping(SourceConstructFlags.Field, 30, 1)]
      [DebuggerNonUserCode]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._containerVM;
      }
    }

    /// <summary>
    /// Named by DebuggerTypeProxy on VMCloseAllPopup. The debugger constructs it with the inspected
    /// object and shows its public properties in place of the hidden fields. It reads the internal
    /// field directly, so adding a field to a case class needs a matching property in its proxy for
    /// the debugger to show it.
    /// </summary>
    [SpecialName]
    internal class VMCloseAllPopupProxy
    {
      /// <summary>
      /// Hidden from the debugger so only the forwarding properties appear. It is set once by the
      /// constructor, with no null check.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMCloseAllPopup _obj;

      [DebuggerNonUserCode]
      public VMCloseAllPopupProxy(ViewMessage.VMCloseAllPopup obj) => this._obj = obj;

      /// <summary>
      /// Reads _nextVMsgOpt directly from the inspected object; a null result means None.
      /// </summary>
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public FSharpOption<ViewMessage> nextVMsgOpt
      {
        [DebuggerNonUserCode] get => this._obj._nextVMsgOpt;
      }
    }

    /// <summary>
    /// Debugger view of case 3, exposing vm.
    /// </summary>
    [SpecialName]
    internal class VMCloseUntilProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMCloseUntil _obj;

      [DebuggerNonUserCode]
      public VMCloseUntilProxy(ViewMessage.VMCloseUntil obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }
    }

    /// <summary>
    /// Debugger view of case 4. It returns the same array the message holds, so edits made in the
    /// debugger change the message.
    /// </summary>
    [SpecialName]
    internal class VMNavigateToProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMNavigateTo _obj;

      [DebuggerNonUserCode]
      public VMNavigateToProxy(ViewMessage.VMNavigateTo obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._obj._uiKey;
      }
    }

    /// <summary>
    /// Debugger view of case 5.
    /// </summary>
    [SpecialName]
    internal class VMShowAsNavPushProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsNavPush _obj;

      [DebuggerNonUserCode]
      public VMShowAsNavPushProxy(ViewMessage.VMShowAsNavPush obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }
    }

    /// <summary>
    /// Mirrors all three fields of case 6 with the same Field attributes, so the debugger lists vm,
    /// animate and ignoreTopmost in that order.
    /// </summary>
    [SpecialName]
    internal class VMShowAsNavPush2Proxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsNavPush2 _obj;

      [DebuggerNonUserCode]
      public VMShowAsNavPush2Proxy(ViewMessage.VMShowAsNavPush2 obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }

      [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
      [DebuggerNonUserCode]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._obj._animate;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
      public bool ignoreTopmost
      {
        [DebuggerNonUserCode] get => this._obj._ignoreTopmost;
      }
    }

    /// <summary>
    /// Debugger view of case 7's three fields.
    /// </summary>
    [SpecialName]
    internal class VMShowAsNavPushThenNavigateToProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsNavPushThenNavigateTo _obj;

      [DebuggerNonUserCode]
      public VMShowAsNavPushThenNavigateToProxy(ViewMessage.VMShowAsNavPushThenNavigateTo obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 1)]
      public string uiKey
      {
        [DebuggerNonUserCode] get => this._obj._uiKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 2)]
      public bool ignoreTopmost
      {
        [DebuggerNonUserCode] get => this._obj._ignoreTopmost;
      }
    }

    /// <summary>
    /// Debugger view of case 9.
    /// </summary>
    [SpecialName]
    internal class VMShowAsPopupProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsPopup _obj;

      [DebuggerNonUserCode]
      public VMShowAsPopupProxy(ViewMessage.VMShowAsPopup obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }
    }

    /// <summary>
    /// Debugger view of case 10's three fields.
    /// </summary>
    [SpecialName]
    internal class VMShowAsPopup2Proxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsPopup2 _obj;

      [DebuggerNonUserCode]
      public VMShowAsPopup2Proxy(ViewMessage.VMShowAsPopup2 obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 1)]
      public bool wrapByNav
      {
        [DebuggerNonUserCode] get => this._obj._wrapByNav;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 10, 2)]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._obj._animate;
      }
    }

    /// <summary>
    /// Debugger view of all five fields of case 11; handledFOpt shows null when it is None.
    /// </summary>
    [SpecialName]
    internal class VMShowAsTopmostPopupProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowAsTopmostPopup _obj;

      [DebuggerNonUserCode]
      public VMShowAsTopmostPopupProxy(ViewMessage.VMShowAsTopmostPopup obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
      public ViewModelBase vm
      {
        [DebuggerNonUserCode] get => this._obj._vm;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 1)]
      public bool wrapByNav
      {
        [DebuggerNonUserCode] get => this._obj._wrapByNav;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 2)]
      public bool animate
      {
        [DebuggerNonUserCode] get => this._obj._animate;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 11, 3)]
      public bool disableCloseByBackBtn
      {
        [DebuggerNonUserCode] get => this._obj._disableCloseByBackBtn;
      }

      [CompilationMapping(SourceConstructFlags.Field, 11, 4)]
      [DebuggerNonUserCode]
      public FSharpOption<FSharpFunc<Unit, Unit>> handledFOpt
      {
        [DebuggerNonUserCode] get => this._obj._handledFOpt;
      }
    }

    /// <summary>
    /// Debugger view of case 12. Showing f does not start the async computation.
    /// </summary>
    [SpecialName]
    internal class VMDoIfNoTopmostPopupProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMDoIfNoTopmostPopup _obj;

      [DebuggerNonUserCode]
      public VMDoIfNoTopmostPopupProxy(ViewMessage.VMDoIfNoTopmostPopup obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
      [DebuggerNonUserCode]
      public FSharpAsync<Unit> f
      {
        [DebuggerNonUserCode] get => this._obj._f;
      }
    }

    /// <summary>
    /// Debugger view of case 16's array.
    /// </summary>
    [SpecialName]
    internal class VMClosePopupThenNavigateToProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMClosePopupThenNavigateTo _obj;

      [DebuggerNonUserCode]
      public VMClosePopupThenNavigateToProxy(ViewMessage.VMClosePopupThenNavigateTo obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._obj._uiKey;
      }
    }

    /// <summary>
    /// Debugger view of case 17's text, label and function.
    /// </summary>
    [SpecialName]
    internal class VMAlertProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMAlert _obj;

      [DebuggerNonUserCode]
      public VMAlertProxy(ViewMessage.VMAlert obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
      [DebuggerNonUserCode]
      public string message
      {
        [DebuggerNonUserCode] get => this._obj._message;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 17, 1)]
      public string btnS
      {
        [DebuggerNonUserCode] get => this._obj._btnS;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 17, 2)]
      public FSharpFunc<Unit, Unit> okF
      {
        [DebuggerNonUserCode] get => this._obj._okF;
      }
    }

    /// <summary>
    /// Debugger view of the five fields of case 18.
    /// </summary>
    [SpecialName]
    internal class VMConfirmProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMConfirm _obj;

      [DebuggerNonUserCode]
      public VMConfirmProxy(ViewMessage.VMConfirm obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
      public string message
      {
        [DebuggerNonUserCode] get => this._obj._message;
      }

      [CompilationMapping(SourceConstructFlags.Field, 18, 1)]
      [DebuggerNonUserCode]
      public string okBtnS
      {
        [DebuggerNonUserCode] get => this._obj._okBtnS;
      }

      [CompilationMapping(SourceConstructFlags.Field, 18, 2)]
      [DebuggerNonUserCode]
      public string cancelBtnS
      {
        [DebuggerNonUserCode] get => this._obj._cancelBtnS;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 3)]
      public FSharpFunc<bool, Unit> cont
      {
        [DebuggerNonUserCode] get => this._obj._cont;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 18, 4)]
      public FSharpFunc<Exception, Unit> exnf
      {
        [DebuggerNonUserCode] get => this._obj._exnf;
      }
    }

    /// <summary>
    /// Debugger view of case 19; the actions array can be expanded entry by entry.
    /// </summary>
    [SpecialName]
    internal class VMSelectActionProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMSelectAction _obj;

      [DebuggerNonUserCode]
      public VMSelectActionProxy(ViewMessage.VMSelectAction obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
      [DebuggerNonUserCode]
      public string message
      {
        [DebuggerNonUserCode] get => this._obj._message;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 19, 1)]
      public Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions
      {
        [DebuggerNonUserCode] get => this._obj._actions;
      }

      [CompilationMapping(SourceConstructFlags.Field, 19, 2)]
      [DebuggerNonUserCode]
      public FSharpFunc<Exception, Unit> exnf
      {
        [DebuggerNonUserCode] get => this._obj._exnf;
      }
    }

    /// <summary>
    /// Debugger view of case 20.
    /// </summary>
    [SpecialName]
    internal class VMShowNotifyProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowNotify _obj;

      [DebuggerNonUserCode]
      public VMShowNotifyProxy(ViewMessage.VMShowNotify obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
      [DebuggerNonUserCode]
      public string msg
      {
        [DebuggerNonUserCode] get => this._obj._msg;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 20, 1)]
      public NotifyType nType
      {
        [DebuggerNonUserCode] get => this._obj._nType;
      }
    }

    /// <summary>
    /// Debugger view of case 22.
    /// </summary>
    [SpecialName]
    internal class VMSelectProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMSelect _obj;

      [DebuggerNonUserCode]
      public VMSelectProxy(ViewMessage.VMSelect obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 22, 0)]
      public PickSet pSet
      {
        [DebuggerNonUserCode] get => this._obj._pSet;
      }
    }

    /// <summary>
    /// Debugger view of case 23.
    /// </summary>
    [SpecialName]
    internal class VMSelectTimeProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMSelectTime _obj;

      [DebuggerNonUserCode]
      public VMSelectTimeProxy(ViewMessage.VMSelectTime obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 23, 0)]
      [DebuggerNonUserCode]
      public PickTimeSet pSet
      {
        [DebuggerNonUserCode] get => this._obj._pSet;
      }
    }

    /// <summary>
    /// Debugger view of case 24's two view models.
    /// </summary>
    [SpecialName]
    internal class VMOverwrapProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMOverwrap _obj;

      [DebuggerNonUserCode]
      public VMOverwrapProxy(ViewMessage.VMOverwrap obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 24, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._obj._contentVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 24, 1)]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._obj._containerVM;
      }
    }

    /// <summary>
    /// Debugger view of case 25.
    /// </summary>
    [SpecialName]
    internal class VMOverwrapWithCurrentVProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMOverwrapWithCurrentV _obj;

      [DebuggerNonUserCode]
      public VMOverwrapWithCurrentVProxy(ViewMessage.VMOverwrapWithCurrentV obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 25, 0)]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._obj._contentVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 25, 1)]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._obj._containerVM;
      }
    }

    /// <summary>
    /// Debugger view of case 27. The nested message gets its own display through the
    /// DebuggerDisplay attribute of its case class.
    /// </summary>
    [SpecialName]
    internal class VMCloseOverwrapFromContentThenProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMCloseOverwrapFromContentThen _obj;

      [DebuggerNonUserCode]
      public VMCloseOverwrapFromContentThenProxy(ViewMessage.VMCloseOverwrapFromContentThen obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 27, 0)]
      [DebuggerNonUserCode]
      public ViewMessage nextVMsg
      {
        [DebuggerNonUserCode] get => this._obj._nextVMsg;
      }
    }

    /// <summary>
    /// Debugger view of case 28's three fields.
    /// </summary>
    [SpecialName]
    internal class VMSwitchPageThenNavigateToProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMSwitchPageThenNavigateTo _obj;

      [DebuggerNonUserCode]
      public VMSwitchPageThenNavigateToProxy(ViewMessage.VMSwitchPageThenNavigateTo obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 28, 0)]
      public string pageKey
      {
        [DebuggerNonUserCode] get => this._obj._pageKey;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 28, 1)]
      public bool activateLastActive
      {
        [DebuggerNonUserCode] get => this._obj._activateLastActive;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 28, 2)]
      public string[] uiKey
      {
        [DebuggerNonUserCode] get => this._obj._uiKey;
      }
    }

    /// <summary>
    /// Debugger view of case 29's list; each element is shown through its own DebuggerDisplay.
    /// </summary>
    [SpecialName]
    internal class VMMessagesProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMMessages _obj;

      [DebuggerNonUserCode]
      public VMMessagesProxy(ViewMessage.VMMessages obj) => this._obj = obj;

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 29, 0)]
      public FSharpList<ViewMessage> msgs
      {
        [DebuggerNonUserCode] get => this._obj._msgs;
      }
    }

    /// <summary>
    /// Debugger view of case 30's two view models.
    /// </summary>
    [SpecialName]
    internal class VMShowCoachMarkProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ViewMessage.VMShowCoachMark _obj;

      [DebuggerNonUserCode]
      public VMShowCoachMarkProxy(ViewMessage.VMShowCoachMark obj) => this._obj = obj;

      [CompilationMapping(SourceConstructFlags.Field, 30, 0)]
      [DebuggerNonUserCode]
      public ViewModelBase contentVM
      {
        [DebuggerNonUserCode] get => this._obj._contentVM;
      }

      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 30, 1)]
      public ViewModelBase containerVM
      {
        [DebuggerNonUserCode] get => this._obj._containerVM;
      }
    }
  }
}
