/*
 * Models a closed set of four home-screen tab kinds (Popup, Global, OpenBrowser and Action) as
 * immutable nested subclasses of one abstract base, in the style of an F# discriminated union
 * built on FSharp.Core attributes. Each case carries a tab key, an icon path and a name, plus one
 * case-specific value: a view-model key, a URL or a callback taking a ViewModelBase. Callers build
 * values through the New* factories and tell cases apart with Tag or the Is* properties, checked
 * against the Tags constants. The integer tag set by each subclass constructor is the only state
 * the base holds, and equality and hashing first compare tags, then hand field work to
 * HomeTabInfoHelpers. Nested debug-view classes give the debugger a readable property list per
 * case.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
namespace MELSALIN.Model
{
    /// <summary>
    /// ホーム画面のタブ情報
    /// </summary>
    [Serializable()]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class HomeTabInfo : IEquatable<HomeTabInfo>,IStructuralEquatable {
      /// <summary>
      /// Case discriminator, fixed at construction by each subclass's base call; it must agree with
      /// the Tags constants and with the literals tested in the Is* properties, so renumbering a
      /// case means changing all three together.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Internal, so only code in this assembly can derive from the class; outside code must use
      /// the New* factories, which keeps the set of cases at four.
      /// </summary>
      [DebuggerNonUserCode]
      internal HomeTabInfo(int _tag) { this._tag = _tag; }
      /// <summary>
      /// Tag values per case; for example, a value from NewOpenBrowser has Tag == Tags.OpenBrowser
      /// == 2 because the OpenBrowser constructor passes 2 to the base.
      /// </summary>
      public static class Tags {
        public const int Popup = 0;
        public const int Global = 1;
        public const int OpenBrowser = 2;
        public const int Action = 3;
      }
      /// <summary>
      /// Each factory returns the base type, so callers must test the tag or type-check to reach
      /// case fields such as vmKey; no argument is checked and null strings are stored as given.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase,0)]
      public static HomeTabInfo NewPopup(string _tabkey,string _vmKey,string _iconPath,string _name) { return new Popup(_tabkey,_vmKey,_iconPath,_name); }
      /// <summary>
      /// The Is* properties compare the stored tag rather than the runtime type, so they stay
      /// correct only while each subclass passes its own constant to the base constructor.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsPopup { [DebuggerNonUserCode] get { return this._tag==0; } }

      [CompilationMapping(SourceConstructFlags.UnionCase,1)]
      public static HomeTabInfo NewGlobal(string _tabkey,string _vmKey,string _iconPath,string _name) { return new Global(_tabkey,_vmKey,_iconPath,_name); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsGlobal { [DebuggerNonUserCode] get { return this._tag==1; } }

      [CompilationMapping(SourceConstructFlags.UnionCase,2)]
      public static HomeTabInfo NewOpenBrowser(string _tabkey,string _url,string _iconPath,string _name) { return new OpenBrowser(_tabkey,_url,_iconPath,_name); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsOpenBrowser { [DebuggerNonUserCode] get { return this._tag==2; } }

      /// <summary>
      /// The delegate type is spelled global::System.Action because inside this class the bare name
      /// Action resolves to the nested case class below.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase,3)]
      public static HomeTabInfo NewAction(string _tabkey,global::System.Action<MELSALIN.Model.Core.ViewModelBase> callback,string _iconPath,string _name) { return new Action(_tabkey,callback,_iconPath,_name); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsAction { [DebuggerNonUserCode] get { return this._tag==3; } }

      /// <summary>
      /// Exposes the raw discriminator for switch statements over the Tags constants; it is hidden
      /// from debugger views, where the display already shows the case.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag { [DebuggerNonUserCode] get { return this._tag; } }
      /// <summary>
      /// Backs the DebuggerDisplay attribute on the class and on each case; the text comes from
      /// FSharp.Core's %A structured formatting of the whole value, using a format string separate
      /// from the one ToString uses.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() { return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<HomeTabInfo,string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<HomeTabInfo,string>,global::Microsoft.FSharp.Core.Unit,string,string,string>("%+0.8A")).Invoke(this); }
      /// <summary>
      /// Formats the value with FSharp.Core's %A structured printing, so the result shows the case
      /// name and field values rather than just the type name.
      /// </summary>
      public override string ToString() { return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<HomeTabInfo,string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<HomeTabInfo,string>,global::Microsoft.FSharp.Core.Unit,string,string,HomeTabInfo>("%+A")).Invoke(this); }
      /// <summary>
      /// Delegates hash computation to HomeTabInfoHelpers.TabInfoHashCode with the supplied
      /// comparer and null as the third argument.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) { return this==null?0:global::Trading.Orders.HomeTabInfoHelpers.TabInfoHashCode(comp,this,null); }
      /// <summary>
      /// Sealed, and routed through F#'s generic equality comparer, so the parameterless hash
      /// follows the same helper path as GetHashCode(comp).
      /// </summary>
      public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Returns false when obj is not a HomeTabInfo or has a different tag, so a Popup and a
      /// Global holding identical strings never compare equal; only same-case pairs reach the
      /// helper, which receives the caller's comparer.
      /// </summary>
      public bool Equals(object obj,IEqualityComparer comp) { HomeTabInfo a=obj as HomeTabInfo; return this==null?obj==null:(a!=null&&this._tag==a._tag&&global::Trading.Orders.HomeTabInfoHelpers.TabInfoEqualsWithComparer(this,a,comp,null)); }
      /// <summary>
      /// Performs the same tag check, then compares fields through TabInfoEquals without a
      /// comparer; whether two Action values with different delegates are equal rests on that
      /// helper.
      /// </summary>
      public bool Equals(HomeTabInfo obj) { return this==null?obj==null:(obj!=null&&this._tag==obj._tag&&global::Trading.Orders.HomeTabInfoHelpers.TabInfoEquals(this,obj,null)); }
      /// <summary>
      /// Sealed; a null argument or any object that is not a HomeTabInfo yields false before the
      /// typed overload runs.
      /// </summary>
      public sealed override bool Equals(object obj) { HomeTabInfo a=obj as HomeTabInfo; return a!=null?Equals(a):false; }

      /// <summary>
      /// Popup case, tag 0; its fields are readonly and hidden from the debugger, which shows
      /// PopupDebugView in their place.
      /// </summary>
      [Serializable()]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(PopupDebugView))]
      [SpecialName]
      public class Popup : HomeTabInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _tabkey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _vmKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _iconPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _name;

        /// <summary>
        /// Passes 0 to the base so that IsPopup and Tag report this case.
        /// </summary>
        [DebuggerNonUserCode]
        internal Popup(string _tabkey,string _vmKey,string _iconPath,string _name) : base(0) { this._tabkey=_tabkey; this._vmKey=_vmKey; this._iconPath=_iconPath; this._name=_name; }
        /// <summary>
        /// The CompilationMapping arguments give the case index and the field's position within the
        /// case, here case 0, field 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field,0,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,0,1), DebuggerNonUserCode]
        public string vmKey { [DebuggerNonUserCode] get { return this._vmKey; } }
        [CompilationMapping(SourceConstructFlags.Field,0,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,0,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._name; } }
      }

      /// <summary>
      /// Global case, tag 1, with the same four fields as Popup; the two differ only in tag, and
      /// the tag check in Equals keeps them apart.
      /// </summary>
      [Serializable()]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(GlobalDebugView))]
      [SpecialName]
      public class Global : HomeTabInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _tabkey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _vmKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _iconPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _name;

        [DebuggerNonUserCode]
        internal Global(string _tabkey,string _vmKey,string _iconPath,string _name) : base(1) { this._tabkey=_tabkey; this._vmKey=_vmKey; this._iconPath=_iconPath; this._name=_name; }
        [CompilationMapping(SourceConstructFlags.Field,1,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,1,1), DebuggerNonUserCode]
        public string vmKey { [DebuggerNonUserCode] get { return this._vmKey; } }
        [CompilationMapping(SourceConstructFlags.Field,1,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,1,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._name; } }
      }

      /// <summary>
      /// OpenBrowser case, tag 2; its second field is a URL string where Popup and Global hold a
      /// view-model key.
      /// </summary>
      [Serializable()]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(OpenBrowserDebugView))]
      [SpecialName]
      public class OpenBrowser : HomeTabInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _tabkey;

        /// <summary>
        /// Stored as passed, with no format check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _url;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _iconPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _name;

        [DebuggerNonUserCode]
        internal OpenBrowser(string _tabkey,string _url,string _iconPath,string _name) : base(2) { this._tabkey=_tabkey; this._url=_url; this._iconPath=_iconPath; this._name=_name; }
        [CompilationMapping(SourceConstructFlags.Field,2,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,2,1), DebuggerNonUserCode]
        public string url { [DebuggerNonUserCode] get { return this._url; } }
        [CompilationMapping(SourceConstructFlags.Field,2,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,2,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._name; } }
      }

      /// <summary>
      /// Action case, tag 3; its second field is a callback rather than a string.
      /// </summary>
      [Serializable()]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ActionDebugView))]
      [SpecialName]
      public class Action : HomeTabInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _tabkey;

        /// <summary>
        /// Unlike its sibling fields this one has no leading underscore, and the public property
        /// that returns it is Callback with a capital C.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly global::System.Action<MELSALIN.Model.Core.ViewModelBase> callback;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _iconPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _name;

        /// <summary>
        /// No null check is made; the delegate is stored exactly as passed.
        /// </summary>
        [DebuggerNonUserCode]
        internal Action(string _tabkey,global::System.Action<MELSALIN.Model.Core.ViewModelBase> callback,string _iconPath,string _name) : base(3) { this._tabkey=_tabkey; this.callback=callback; this._iconPath=_iconPath; this._name=_name; }
        [CompilationMapping(SourceConstructFlags.Field,3,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._tabkey; } }
        /// <summary>
        /// Returns the stored delegate; invoking it is left to callers, who must supply a
        /// ViewModelBase argument as its signature requires.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field,3,1), DebuggerNonUserCode]
        public global::System.Action<MELSALIN.Model.Core.ViewModelBase> Callback { [DebuggerNonUserCode] get { return this.callback; } }
        [CompilationMapping(SourceConstructFlags.Field,3,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,3,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._name; } }
      }
      /// <summary>
      /// Debugger proxy for Popup, selected by DebuggerTypeProxy on the case class; it reads the
      /// case's internal fields directly, so it has to live in the same assembly.
      /// </summary>
      [SpecialName]
      internal class PopupDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Popup _obj;
        /// <summary>
        /// Called by the debugger with the value being inspected.
        /// </summary>
        [DebuggerNonUserCode]
        public PopupDebugView(Popup obj) { this._obj=obj; }
        [CompilationMapping(SourceConstructFlags.Field,0,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._obj._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,0,1), DebuggerNonUserCode]
        public string vmKey { [DebuggerNonUserCode] get { return this._obj._vmKey; } }
        [CompilationMapping(SourceConstructFlags.Field,0,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._obj._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,0,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._obj._name; } }
      }
      /// <summary>
      /// Proxy for Global; it mirrors PopupDebugView because both cases share the same field
      /// layout.
      /// </summary>
      [SpecialName]
      internal class GlobalDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Global _obj;
        [DebuggerNonUserCode]
        public GlobalDebugView(Global obj) { this._obj=obj; }
        [CompilationMapping(SourceConstructFlags.Field,1,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._obj._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,1,1), DebuggerNonUserCode]
        public string vmKey { [DebuggerNonUserCode] get { return this._obj._vmKey; } }
        [CompilationMapping(SourceConstructFlags.Field,1,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._obj._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,1,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._obj._name; } }
      }
      /// <summary>
      /// Proxy for OpenBrowser, exposing url in place of vmKey.
      /// </summary>
      [SpecialName]
      internal class OpenBrowserDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OpenBrowser _obj;
        [DebuggerNonUserCode]
        public OpenBrowserDebugView(OpenBrowser obj) { this._obj=obj; }
        [CompilationMapping(SourceConstructFlags.Field,2,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._obj._tabkey; } }
        [CompilationMapping(SourceConstructFlags.Field,2,1), DebuggerNonUserCode]
        public string url { [DebuggerNonUserCode] get { return this._obj._url; } }
        [CompilationMapping(SourceConstructFlags.Field,2,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._obj._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,2,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._obj._name; } }
      }
      /// <summary>
      /// Proxy for Action; its Callback property shows the stored delegate instance.
      /// </summary>
      [SpecialName]
      internal class ActionDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Action _obj;
        [DebuggerNonUserCode]
        public ActionDebugView(Action obj) { this._obj=obj; }
        [CompilationMapping(SourceConstructFlags.Field,3,0), DebuggerNonUserCode]
        public string tabkey { [DebuggerNonUserCode] get { return this._obj._tabkey; } }
        /// <summary>
        /// Reads the field named callback, matching the Action class's field without an underscore.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field,3,1), DebuggerNonUserCode]
        public global::System.Action<MELSALIN.Model.Core.ViewModelBase> Callback { [DebuggerNonUserCode] get { return this._obj.callback; } }
        [CompilationMapping(SourceConstructFlags.Field,3,2), DebuggerNonUserCode]
        public string iconPath { [DebuggerNonUserCode] get { return this._obj._iconPath; } }
        [CompilationMapping(SourceConstructFlags.Field,3,3), DebuggerNonUserCode]
        public string name { [DebuggerNonUserCode] get { return this._obj._name; } }
      }
    }
}
