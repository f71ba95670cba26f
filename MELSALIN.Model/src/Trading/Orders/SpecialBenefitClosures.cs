/*
 * Function objects for a special-benefit view model, each holding the view model and doing one
 * action on it. One posts view messages through GlobalDef.postVMsg, and one forwards JSON tokens
 * to convF. Three ignore their object argument and act on search state: trimming the search word
 * before showing results, showing the condition view, or clearing the word. The search word is
 * read from a reference cell but written only through _setSearchWord.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    static class SpecialBenefitClosures
    {
        [Serializable]
        internal sealed class SpecialBenefitPostMessageFunc : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitViewModel sender;
            [DebuggerNonUserCode]
            internal SpecialBenefitPostMessageFunc(SpecialBenefitViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SpecialBenefitViewModel, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Caps the search word at 50 characters, then shows results: a 60-character word is
        /// replaced by its first 50 via _setSearchWord, while a word of 50 or fewer is left alone;
        /// the result view is shown in both cases, after any trim.
        /// </summary>
        [Serializable]
        internal sealed class SearchWordTruncateHandler : FSharpFunc<object, Unit>
        {
            public SpecialBenefitViewModel @this;

            internal SearchWordTruncateHandler(SpecialBenefitViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg1)
            {
                if (this.@this._searchWord.contents.Length > 50L)
                {
                    this.@this._setSearchWord.Invoke(this.@this._searchWord.contents.Substring(0, 50));
                }
                this.@this._specialBenefitResultView();
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and opens the condition view.
        /// </summary>
        [Serializable]
        internal sealed class ConditionViewHandler : FSharpFunc<object, Unit>
        {
            public SpecialBenefitViewModel @this;

            internal ConditionViewHandler(SpecialBenefitViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg2)
            {
                this.@this._specialBenefitConditionView();
                return null;
            }
        }

        /// <summary>
        /// Clears the search word by setting it to the empty string through the setter, returning
        /// the setter's unit result.
        /// </summary>
        [Serializable]
        internal sealed class ClearSearchWordHandler : FSharpFunc<object, Unit>
        {
            public SpecialBenefitViewModel @this;

            internal ClearSearchWordHandler(SpecialBenefitViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg3)
            {
                return this.@this._setSearchWord.Invoke("");
            }
        }

        [Serializable]
        internal sealed class SpecialBenefitJsonConvertHandler : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitViewModel @this;

            internal SpecialBenefitJsonConvertHandler(SpecialBenefitViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
