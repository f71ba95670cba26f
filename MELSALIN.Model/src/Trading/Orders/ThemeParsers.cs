/*
 * Holds the callback objects that the theme search screens pass to events, list operations and
 * async requests, plus shared references to the theme JSON parsers. Each nested class subclasses
 * FSharpFunc or wraps one, and keeps a view model or a posting function in public fields; its
 * Invoke then calls a view model method, posts a ViewMessage, or filters or projects theme data.
 * The posters send messages through GlobalDef.postVMsg together with their owning view model.
 * Several overlay handlers post VMCloseOverwrapFromContent before they change view model state.
 * Loading a related theme builds a query, starts the loading indicator, runs a GetTheme request
 * and ends the indicator in the list handler.
 */
namespace Trading.Orders
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Diagnostics;
    using MELSALIN.Common;
    using MELSALIN.Model;

    /// <summary>
    /// Static holder: the parser fields are set once by the static constructor and then read by
    /// every caller, so the same parser objects are used across the program.
    /// </summary>
    internal static class ThemeParsers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<ThemeSymbolObj> SymbolParser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<ThemeImageObj> ImageSizeParser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<ThemeRelationObj> RelationParser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int ParseCounter;

        /// <summary>
        /// The runtime runs this constructor before any static member of ThemeParsers is first
        /// used, so reads of the three parser fields see the assigned values and not their default
        /// null.
        /// </summary>
        static ThemeParsers()
        {
            // The three parsers are the module values of ThemeParseUtil, shared by every caller.
            SymbolParser = MELSALIN.Model.ThemeParseUtil.symbolParser;
            ImageSizeParser = MELSALIN.Model.ThemeParseUtil.imageParser;
            RelationParser = MELSALIN.Model.ThemeParseUtil.relateThemeParser;
        }

        /// <summary>
        /// Maps a symbol entry to its secT integer, for places that need a function from symbol to
        /// integer key, such as sorting or grouping entries by that value.
        /// </summary>
        [Serializable]
        internal sealed class SymbolSecTSelector : FSharpFunc<ThemeSymbolObj, int>
        {
            [DebuggerNonUserCode]
            internal SymbolSecTSelector() { }

            public override int Invoke(ThemeSymbolObj x) => 
                x.secT;
        }

        /// <summary>
        /// Same projection as SymbolSecTSelector: both return secT unchanged, so either one gives
        /// the same keys.
        /// </summary>
        [Serializable]
        internal sealed class SymbolSecTKeySelector : FSharpFunc<ThemeSymbolObj, int>
        {
            [DebuggerNonUserCode]
            internal SymbolSecTKeySelector() { }

            public override int Invoke(ThemeSymbolObj s) => 
                s.secT;
        }

        /// <summary>
        /// Matches only an image entry whose size text is exactly "332*360". The static
        /// string.Equals returns false rather than throwing when size is null.
        /// </summary>
        [Serializable]
        internal sealed class IsSize332By360 : FSharpFunc<ThemeImageObj, bool>
        {
            [DebuggerNonUserCode]
            internal IsSize332By360() { }

            public override bool Invoke(ThemeImageObj i) => 
                string.Equals(i.size, "332*360");
        }

        /// <summary>
        /// Exact match on "250*250": "250*2500" or "250*250 " do not match, because the comparison
        /// is ordinal and covers the whole string.
        /// </summary>
        [Serializable]
        internal sealed class IsSize250By250 : FSharpFunc<ThemeImageObj, bool>
        {
            [DebuggerNonUserCode]
            internal IsSize250By250() { }

            public override bool Invoke(ThemeImageObj i) => 
                string.Equals(i.size, "250*250");
        }

        /// <summary>
        /// Matches any size that begins with "1080*", such as "1080*720" or "1080*1920", whatever
        /// the second dimension is. StartsWith is called on size, so size must not be null.
        /// </summary>
        [Serializable]
        internal sealed class StartsWith1080Size : FSharpFunc<ThemeImageObj, bool>
        {
            [DebuggerNonUserCode]
            internal StartsWith1080Size() { }

            public override bool Invoke(ThemeImageObj i) => 
                i.size.StartsWith("1080*");
        }

        /// <summary>
        /// The asterisk is part of the prefix, so "230*100" matches but "2300*100" does not: the
        /// strings differ at the fourth character.
        /// </summary>
        [Serializable]
        internal sealed class StartsWith230Size : FSharpFunc<ThemeImageObj, bool>
        {
            [DebuggerNonUserCode]
            internal StartsWith230Size() { }

            public override bool Invoke(ThemeImageObj i) => 
                i.size.StartsWith("230*");
        }

        /// <summary>
        /// Poster bound to one refine-condition view model; every message it receives is passed to
        /// GlobalDef.postVMsg together with that view model as the sender.
        /// </summary>
        [Serializable]
        internal sealed class ThemeRefineCondPoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ThemeRefineCondVM sender;

            [DebuggerNonUserCode]
            internal ThemeRefineCondPoster(ThemeRefineCondVM sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Returns null because the F# unit value is represented by null, so callers expecting
            /// Unit get the normal unit result.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<ThemeRefineCondVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Returns its argument unchanged, for places that expect a string-to-string function but
        /// need no conversion.
        /// </summary>
        [Serializable]
        internal sealed class IdentityString : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal IdentityString()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Wraps the picked selection in a VMSelect message and hands it to the captured posting
        /// function, returning that function's result.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelect : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal PickSetToVMSelect(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Same behaviour as IdentityString: the input string comes back unchanged, including null.
        /// </summary>
        [Serializable]
        internal sealed class IdentityText : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal IdentityText()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Same behaviour as PickSetToVMSelect: each PickSet is posted as a VMSelect message
        /// through postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelectAlt : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal PickSetToVMSelectAlt(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Handler for running the refine conditions. Its fields are public and have no constructor
        /// that sets them, so whoever creates it must fill all three before it is invoked.
        /// </summary>
        [Serializable]
        internal sealed class RefineExecThenStore : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ThemeRefineCondVM @this;
            public FSharpRef<ThemeRefineCondVM> this0;
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            /// <summary>
            /// Order matters: the overlay close is posted first, then OnRefineExecEvt runs on the
            /// view model held in this0, and only then is the state stored, so the stored state
            /// reflects whatever the event handlers changed. CheckThis raises an error if the
            /// reference cell is still empty.
            /// </summary>
            public override Unit Invoke(object _arg1)
            {
                this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
                LanguagePrimitives.IntrinsicFunctions.CheckThis<ThemeRefineCondVM>(this.this0.contents).OnRefineExecEvt();
                this.@this.storeState();
                return null;
            }
        }

        /// <summary>
        /// Counterpart of RefineExecThenStore with the same close-first order: it posts the overlay
        /// close and then calls restoreState where that handler calls storeState.
        /// </summary>
        [Serializable]
        internal sealed class RefineRestoreAfterClose : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ThemeRefineCondVM @this;
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            public override Unit Invoke(object _arg2)
            {
                this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
                this.@this.restoreState();
                return null;
            }
        }

        /// <summary>
        /// Poster bound to one related-theme list view model; each message goes to
        /// GlobalDef.postVMsg with that view model as the sender.
        /// </summary>
        [Serializable]
        internal sealed class RelatedThemeListPoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RelatedThemeListVM sender;

            [DebuggerNonUserCode]
            internal RelatedThemeListPoster(RelatedThemeListVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<RelatedThemeListVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and posts only the overlay close, through the view model's own
        /// postVMsg function, returning that call's result.
        /// </summary>
        [Serializable]
        internal sealed class RelatedCloseMessage : FSharpFunc<object, Unit>
        {
            public RelatedThemeListVM @this;
            [DebuggerNonUserCode]
            internal RelatedCloseMessage(RelatedThemeListVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg4)
            {
                return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Handler for choosing one related theme: it carries the chosen ThemeRelationObj alongside
        /// the list view model.
        /// </summary>
        [Serializable]
        internal sealed class RelatedToSymbolThenClose : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RelatedThemeListVM @this;
            public ThemeRelationObj themeObj;
            [DebuggerNonUserCode]
            internal RelatedToSymbolThenClose(RelatedThemeListVM @this, ThemeRelationObj themeObj)
            {
                this.@this = @this; this.themeObj = themeObj;
            }

            /// <summary>
            /// The theme is sent on _toSymLst before the close message is posted, so subscribers to
            /// that event run before the overlay is asked to close.
            /// </summary>
            public override Unit Invoke(object _arg3)
            {
                this.@this._toSymLst.Trigger(this.themeObj);
                return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Poster bound to one theme search result view model; each message goes to
        /// GlobalDef.postVMsg with that view model as the sender.
        /// </summary>
        [Serializable]
        internal sealed class SearchResultPoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM sender;

            [DebuggerNonUserCode]
            internal SearchResultPoster(SymbolSearchThemeResultVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SymbolSearchThemeResultVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Forwards each call to Inner, so it returns exactly what Inner returns for the same
        /// string.
        /// </summary>
        [Serializable]
        internal sealed class ComposeStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCode]
            internal ComposeStringFunc(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string arg20)
            {
                return this.Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies Outer to the first string and wraps the resulting function, so calling the
        /// result with a second string gives Outer(a)(b). For example, with Outer joining its two
        /// arguments, "x" then "y" yields "xy".
        /// </summary>
        [Serializable]
        internal sealed class ComposeStringCurried : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            [DebuggerNonUserCode]
            internal ComposeStringCurried(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> clo = this.Outer.Invoke(arg10);
                return new ThemeParsers.ComposeStringFunc(clo);
            }
        }

        /// <summary>
        /// Passes each RefineExecMsg straight to the result view model's _evtRefineExec handler and
        /// returns unit.
        /// </summary>
        [Serializable]
        internal sealed class ForwardRefineExec : FSharpFunc<RefineExecMsg, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(RefineExecMsg msg)
            {
                this.@this._evtRefineExec(msg);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and calls toFirstTheme on the captured result view model; the three
        /// handlers after it follow the same pattern for other targets.
        /// </summary>
        [Serializable]
        internal sealed class ShowFirstTheme : FSharpFunc<object, Unit>
        {
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(object _arg6)
            {
                this.@this.toFirstTheme();
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and calls toSecondTheme on the captured result view model.
        /// </summary>
        [Serializable]
        internal sealed class ShowSecondTheme : FSharpFunc<object, Unit>
        {
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(object _arg7)
            {
                this.@this.toSecondTheme();
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and calls toRelatedTheme on the captured result view model.
        /// </summary>
        [Serializable]
        internal sealed class ShowRelatedTheme : FSharpFunc<object, Unit>
        {
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(object _arg8)
            {
                this.@this.toRelatedTheme();
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and calls refineViewShow on the captured result view model.
        /// </summary>
        [Serializable]
        internal sealed class ShowRefineView : FSharpFunc<object, Unit>
        {
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(object _arg9)
            {
                this.@this.refineViewShow();
                return null;
            }
        }

        /// <summary>
        /// Hands each JSON token to convF on the result view model, which does the conversion.
        /// </summary>
        [Serializable]
        internal sealed class ConvertJToken : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Integer counterpart of ComposeStringFunc: it forwards each int to Inner and returns
        /// Inner's string.
        /// </summary>
        [Serializable]
        internal sealed class ComposeIntFunc : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> Inner;

            [DebuggerNonUserCode]
            internal ComposeIntFunc(FSharpFunc<int, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(int arg20)
            {
                return this.Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies Outer to the first int and wraps the returned function. For example, with Outer
        /// turning a and b into the text of a * b, calling with 3 and then 4 yields "12".
        /// </summary>
        [Serializable]
        internal sealed class ComposeIntCurried : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> Outer;

            [DebuggerNonUserCode]
            internal ComposeIntCurried(FSharpFunc<int, FSharpFunc<int, string>> outer)
            {
                this.Outer = outer;
            }

            public override FSharpFunc<int, string> Invoke(int arg10)
            {
                FSharpFunc<int, string> clo = this.Outer.Invoke(arg10);
                return new ThemeParsers.ComposeIntFunc(clo);
            }
        }

        /// <summary>
        /// Receives the theme list parsed from a GetTheme response and either opens a result page
        /// or alerts, then ends the loading state.
        /// </summary>
        [Serializable]
        internal sealed class HandleThemeList : FSharpFunc<FSharpList<ThemeObj>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(FSharpList<ThemeObj> themeList)
            {
                // Only a list of exactly one theme opens a new result page for it, passing along
                // the current onTapF. An empty list, or a list of two or more themes, falls
                // through to the alert.
                if (themeList.Length == 1)
                {
                    this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SymbolSearchThemeResultVM(themeList[0], this.@this.onTapF)));
                }
                else
                {
                    // Shown at once as a modal alert with a single OK button.
                    ViewInteraction.showAlertImmediate("該当の銘柄はございません", "OK");
                }
                // Runs on both branches, so the loading indicator is ended whether or not a page
                // was pushed. The view model is read from its @this reference cell and cast before
                // Receive is called.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolSearchThemeResultVM>((SymbolSearchThemeResultVM)this.@this.@this.contents).LoadingVM.Receive();
                return null;
            }
        }

        /// <summary>
        /// Unit-to-unit function that does nothing; LoadThemesAsync passes it as the second
        /// callback to reqOnceBase.
        /// </summary>
        [Serializable]
        internal sealed class UnitIdentity : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitIdentity()
            {
            }

            public override Unit Invoke(Unit _arg5)
            {
                return null;
            }
        }

        /// <summary>
        /// Completes the async at once by calling OnSuccess with the unit value, without waiting on
        /// anything.
        /// </summary>
        [Serializable]
        internal sealed class AsyncCompleteUnit : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncCompleteUnit()
            {
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Ignores its input and returns an async that completes immediately. Used as the binder
        /// after the request, it makes the combined async end with unit as soon as the request
        /// finishes.
        /// </summary>
        [Serializable]
        internal sealed class AsyncStartUnit : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncStartUnit()
            {
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new ThemeParsers.AsyncCompleteUnit());
            }
        }

        /// <summary>
        /// Runs computation and, when it completes, passes its unit result to binder and continues
        /// with the async that binder returns, through AsyncPrimitives.Bind.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnit : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindUnit(Microsoft.FSharp.Control.FSharpAsync<Unit> computation, FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Builds the async that fetches the themes for one related theme. Its public fields must
        /// be set before Invoke, because the body reads all three.
        /// </summary>
        [Serializable]
        internal sealed class LoadThemesAsync : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM @this;
            public ThemeRelationObj themeObj;
            public FSharpFunc<FSharpList<ThemeObj>, Unit> OnFound;

            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The id is appended as it is, without escaping. For example, an id of 42 gives
                // the query "ThemeID=42".
                string query = "ThemeID=" + this.themeObj.id;
                // Init and then Start run when Invoke runs, before the request is even created, so
                // the indicator is already active while the request is in flight. The view model
                // is read from its @this reference cell.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolSearchThemeResultVM>((SymbolSearchThemeResultVM)this.@this.@this.contents).LoadingVM.Init();
                LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolSearchThemeResultVM>((SymbolSearchThemeResultVM)this.@this.@this.contents).LoadingVM.Start();
                // The endpoint URL is derived from SecT.Kabushiki and the name "GetTheme".
                string url = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetTheme");
                // The response is parsed with themeParser(null, true), and the resulting list goes
                // to OnFound. UnitIdentity is the second callback, and the last argument is true.
                Microsoft.FSharp.Control.FSharpAsync<Unit> request = RestUtil.reqOnceBase<FSharpList<ThemeObj>>(url, query, ThemeParseUtil.themeParser(null, true), this.OnFound, new ThemeParsers.UnitIdentity(), true);
                // Binding the request to AsyncStartUnit gives an async that runs the request and
                // then finishes with unit.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new ThemeParsers.AsyncBindUnit(request, new ThemeParsers.AsyncStartUnit()));
            }
        }

        /// <summary>
        /// Sends each selected relation theme to toSymbolList on the result view model.
        /// </summary>
        [Serializable]
        internal sealed class ToSymbolListHandler : FSharpFunc<ThemeRelationObj, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeResultVM @this;

            public override Unit Invoke(ThemeRelationObj themeObj)
            {
                this.@this.toSymbolList(themeObj);
                return null;
            }
        }

        /// <summary>
        /// Poster bound to one theme search view model; each message goes to GlobalDef.postVMsg
        /// with that view model as the sender.
        /// </summary>
        [Serializable]
        internal sealed class SearchThemePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeVM sender;

            [DebuggerNonUserCode]
            internal SearchThemePoster(SymbolSearchThemeVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SymbolSearchThemeVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Only ThemeCategory.All returns true. Every other case leaves the switch and returns
        /// false.
        /// </summary>
        [Serializable]
        internal sealed class IsAllCategory : FSharpFunc<ThemeCategory, bool>
        {
            [DebuggerNonUserCode]
            internal IsAllCategory()
            {
            }

            public override bool Invoke(ThemeCategory category)
            {
                switch (category)
                {
                    case ThemeCategory.All:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reacts to a change of the selected theme category on the search view model.
        /// </summary>
        [Serializable]
        internal sealed class ApplyCategoryChange : FSharpFunc<ThemeCategory, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeVM @this;

            public override Unit Invoke(ThemeCategory ctgr)
            {
                // The loading state is reset first, then _isRankVis is updated, and only then does
                // request run, so the request already sees the new visibility. For example,
                // choosing All sets it to true, and any other category sets it to false.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolSearchThemeVM>(this.@this).LoadingVM.Init();
                CommonUtil.Subject<bool> subject = this.@this._isRankVis;
                subject.Value = ctgr == ThemeCategory.All;
                this.@this.request();
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the Changed event of the captured subject.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeCategoryChanged : FSharpFunc<FSharpHandler<ThemeCategory>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<ThemeCategory> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeCategoryChanged(CommonUtil.Subject<ThemeCategory> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<ThemeCategory> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Delegate removal only removes a delegate equal to one that was added. A handler built
        /// again from the same callback by CategoryHandlerFactory wraps a new bridge object, so it
        /// is not equal and would not be removed.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeCategoryChanged : FSharpFunc<FSharpHandler<ThemeCategory>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<ThemeCategory> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeCategoryChanged(CommonUtil.Subject<ThemeCategory> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<ThemeCategory> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback, taking a sender and then a category, to the two-argument
        /// method shape that an FSharpHandler delegate needs.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CategoryCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<ThemeCategory, Unit>> callback;

            public CategoryCallbackBridge(FSharpFunc<object, FSharpFunc<ThemeCategory, Unit>> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// InvokeFast passes both arguments in one call when the callback supports two-argument
            /// invocation; otherwise it applies them one at a time.
            /// </summary>
            internal void Invoke(object delegateArg0, ThemeCategory delegateArg1)
            {
                FSharpFunc<object, ThemeCategory>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Turns a curried callback into an FSharpHandler bound to a new bridge's Invoke, so each
        /// call creates a separate bridge and a separate delegate.
        /// </summary>
        [Serializable]
        internal sealed class CategoryHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ThemeCategory, Unit>>, FSharpHandler<ThemeCategory>>
        {
            [DebuggerNonUserCode]
            internal CategoryHandlerFactory()
            {
            }

            public override FSharpHandler<ThemeCategory> Invoke(FSharpFunc<object, FSharpFunc<ThemeCategory, Unit>> callback)
            {
                return new FSharpHandler<ThemeCategory>(new ThemeParsers.CategoryCallbackBridge(callback).Invoke);
            }
        }

        /// <summary>
        /// Ignores its argument and runs request again on the theme search view model.
        /// </summary>
        [Serializable]
        internal sealed class RequestThemes : FSharpFunc<object, Unit>
        {
            public SymbolSearchThemeVM @this;

            public override Unit Invoke(object _arg10)
            {
                this.@this.request();
                return null;
            }
        }

        /// <summary>
        /// Called with an index and a tuple of two themes, and builds the paired list used for
        /// two-column display.
        /// </summary>
        [Serializable]
        internal sealed class AddEvenThemePairs : OptimizedClosures.FSharpFunc<int, Tuple<ThemeObj, ThemeObj>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeVM @this;

            public override Unit Invoke(int i, Tuple<ThemeObj, ThemeObj> t)
            {
                // Only even indices add a pair. For i = 0, 1, 2 and 3, pairs are added for 0 and
                // 2, and the tuples at 1 and 3 are dropped.
                if ((i % 2) == 0)
                {
                    ThemeObj item = t.Item1;
                    ThemeObj second = t.Item2;
                    this.@this._themePairList.Add(new ThemePair(item, second));
                }
                return null;
            }
        }

        /// <summary>
        /// Appends each theme to _themeList in the order of the calls. A theme passed twice is
        /// added twice, because there is no duplicate check.
        /// </summary>
        [Serializable]
        internal sealed class AddThemeToList : FSharpFunc<ThemeObj, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeVM @this;

            public override Unit Invoke(ThemeObj t)
            {
                this.@this._themeList.Add(t);
                return null;
            }
        }

        /// <summary>
        /// Hands each JSON token to convF on the theme search view model, which does the
        /// conversion.
        /// </summary>
        [Serializable]
        internal sealed class ConvertJTokenVM : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchThemeVM @this;

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
