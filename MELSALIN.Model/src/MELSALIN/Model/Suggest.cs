/*
 * Loads a symbol suggestion dictionary from a REST service and answers prefix and substring
 * searches over it. SuggestMgr.request starts a background async flow that fetches the dictionary
 * and writes it to storage when its update flag is true. The flow then parses it into
 * SuggestSymbol records and the static exchange and division label maps, and reports NoData or
 * Exist through the status event that subscribe exposes. search folds a fixed list of field and
 * match-mode pairs, asks each SuggestSymbol.Hit for results, and merges them with Union, so
 * earlier targets win when a symbol and exchange pair repeats. The small sealed classes are the
 * closures that carry this flow, the JSON item parser chain and the search predicates; SuggestSts,
 * MatchType and SearchTarget are tagged cases that compare by tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using static MELSALIN.Model.Storage;
using static MELSALIN.Model.Services;

using SuggestResponse = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace MELSALIN.Model
{
    public static partial class Suggest
    {
        #region Normal
        /// <summary>
        /// Whether text matches the input: from its start (First) or anywhere in it (Partial). A
        /// missing text matches nothing.
        /// </summary>
        internal static bool kzm(MatchType matchT, string input, string text)
        {
            if (text == null)
                return false;
            // Tag 0 is First and uses an ordinal prefix test; any other tag uses Contains, which
            // is also ordinal and case-sensitive. An empty input passes both tests, so every
            // symbol whose field is non-null matches it. For example, with input "AB", First
            // matches "ABC" but not "XAB", while Partial matches both.
            return matchT.Tag == 0 ? text.StartsWith(input, StringComparison.Ordinal) : text.Contains(input);
        }

        /// <summary>
        /// The results of a field hit, given its hit ID: on a match those of toResult with an empty
        /// matched text (only keyword hits carry one), else None.
        /// </summary>
        internal static FSharpFunc<string, FSharpOption<IEnumerable<SearchResult>>> kzk(FSharpFunc<FSharpOption<string>, FSharpFunc<string, FSharpOption<IEnumerable<SearchResult>>>> toResult, bool matched)
        {
            // On a match, the two-argument closure is given only Some(""). This leaves a function
            // that still waits for the hit ID, which the caller in Hit supplies with its own
            // Invoke.
            if (matched)
                return toResult.Invoke(FSharpOption<string>.Some(""));
            // On no match, the returned function ignores the hit ID and returns null, which F#
            // reads as None, so SeqModule.Choose in SearchSymbols drops the symbol.
            return FuncConvert.FromFunc<string, FSharpOption<IEnumerable<SearchResult>>>(hitID => null);
        }

        /// <summary>
        /// Builds the results of one matched symbol. matched carries the matched text (the keyword
        /// for keyword hits, "" otherwise), and hitID names the field that hit. Both HitResultFunc
        /// and the Keyword case of Hit end here.
        /// </summary>
        internal static FSharpOption<IEnumerable<SearchResult>> ToSearchResultOption(Suggest.SuggestSymbol symbolInfo,bool allEx,FSharpOption<string> matched,string hitID)
        {
            // F# represents None as null, so a null option means the field did not match and no
            // results are produced.
            if(null==matched)
                return null;
            else{
                    // x becomes the keyword field of every SearchResult built below.
                    var x=matched.Value;
                    // When allEx is true, this yields one result for every exchange/division pair.
                    // When it is false, it yields a single result for the pair whose exchange
                    // equals mainExchange. SeqModule.Find throws if no such pair exists, so every
                    // symbol searched this way needs its main exchange listed in exAndDivs.
                    IEnumerable<SearchResult>  r= allEx?SeqModule.Map<Tuple<string,string>,SearchResult>(new ExchangeResultMapper(symbolInfo,hitID,x),symbolInfo.exAndDivs):Operators.CreateSequence(FSharpList<SearchResult>.Cons(new SearchResult(symbolInfo.symbol,symbolInfo.symbolName,symbolInfo.category,SeqModule.Find<Tuple<string,string>>(new MainExchangePredicate(symbolInfo),symbolInfo.exAndDivs).Item1,symbolInfo.getExchangeName(SeqModule.Find<Tuple<string,string>>(new MainExchangePredicate(symbolInfo),symbolInfo.exAndDivs).Item1,SeqModule.Find<Tuple<string,string>>(new MainExchangePredicate(symbolInfo),symbolInfo.exAndDivs).Item2),x,hitID),FSharpList<SearchResult>.Empty));
                    // In the allEx branch SeqModule.Map is lazy, so ExchangeResultMapper, and with
                    // it getExchangeName and the static maps, runs only when the results are
                    // enumerated. The single-result branch calls Find and getExchangeName now;
                    // Find runs three times there, and each call returns the same first matching
                    // pair. When allEx is true and exAndDivs is empty, the symbol still counts as
                    // a hit but contributes no rows.
                    return FSharpOption<IEnumerable<SearchResult>>.Some(r);
            }

        }

        /// <summary>
        /// Runs one target and match mode over all symbols. Choose and Concat are lazy, so Hit runs
        /// for each symbol only when the returned sequence is enumerated, and again on every later
        /// enumeration.
        /// </summary>
        internal static IEnumerable<SearchResult> SearchSymbols(string input,bool allEx,SearchTarget target,MatchType matchType,IEnumerable<Suggest.SuggestSymbol> symbols)
        {
            // Choose drops symbols that gave no result, and Concat flattens each symbol's results
            // into one sequence.
            return SeqModule.Concat<IEnumerable<SearchResult>,SearchResult>(SeqModule.Choose<Suggest.SuggestSymbol,IEnumerable<SearchResult>>(new SearchSymbolChooser(input,allEx,target,matchType),symbols));
        }

        #endregion

        #region Mockable
       [Serializable]
        public partial class SuggestSymbol
        {
            /// <summary>
            /// themes and keywords arrive as lazy sequences that SuggestSymbolBuilder maps from
            /// JSON tokens, so each enumeration converts those tokens to strings again.
            /// </summary>
            internal  IEnumerable<string> themes;
            internal  string symbolNameYomiEn;
            internal  string symbolNameYomi;
            internal  string symbolName;
            /// <summary>
            /// symbol is the code that the Symbol target searches and that SymbolEqualityPredicate
            /// and SearchResultComparer compare with ordinal, case-sensitive equality.
            /// </summary>
            internal  string symbol;
            /// <summary>
            /// mainExchange is compared with the first item of each exAndDivs pair; the pair it
            /// equals gets the "*" mark in getExchangeName.
            /// </summary>
            internal  string mainExchange;
            internal  IEnumerable<string> keywords;
            /// <summary>
            /// Each pair is (exchange code, division code), in the order of the
            /// ExchangeAndDivisions array. DivisionPairParserStep sets the item order inside each
            /// pair.
            /// </summary>
            internal  IEnumerable<Tuple<string,string>> exAndDivs;
            internal  string category;

            /// <summary>
            /// Stores the references it is given, with no checks. A null name or reading is allowed
            /// and simply never matches in kzm.
            /// </summary>
            internal SuggestSymbol(string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn, string mainExchange, string category, IEnumerable<string> keywords, IEnumerable<string> themes, IEnumerable<Tuple<string,string>> exAndDivs)
            {
                this.themes = themes;
                this.symbolNameYomiEn = symbolNameYomiEn;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolName = symbolName;
                this.symbol = symbol;
                this.mainExchange = mainExchange;
                this.keywords = keywords;
                this.exAndDivs = exAndDivs;
                this.category = category;
            }
            internal static int staticInitLevel;

            /// <summary>
            /// Exchange code to display label, read by getExchangeName. The setter swaps in a whole
            /// immutable FSharpMap, so a reader sees either the old map or the new one, never a
            /// partial update.
            /// </summary>
            internal static FSharpMap<string,string> _exchangeMap= MapModule.Empty<string,string>();

            public static FSharpMap<string,string> ExchangeMap
            {
                get
                {
                    return _exchangeMap;
                }
                set
                {
                    _exchangeMap = value;
                }
            }

            /// <summary>
            /// Division code to display label, appended after the exchange label in
            /// getExchangeName. parse fills it from the DivisionCodeMap object of the dictionary.
            /// </summary>
            internal static FSharpMap<string,string> _divisionMap= MapModule.Empty<string,string>();

            public static FSharpMap<string,string> DivisionMap
            {
                get
                {
                    return _divisionMap;
                }
                set
                {
                    _divisionMap = value;
                }
            }

            public string Symbol=>symbol;

            public string MainExchange=>mainExchange;

            /// <summary>
            /// Tests one field of this symbol and returns None (null) on no match, or the result
            /// rows otherwise. The hit ID is "Symbol", "SymbolName" or "Keyword" for those targets
            /// and "" for the reading and theme targets. The matched text is the keyword only in
            /// the Keyword case.
            /// </summary>
            public FSharpOption<IEnumerable<SearchResult>> Hit(SearchTarget searchT,MatchType matchT,string input,bool allEx)
            {
                // HitResultFunc takes the matched text first and the hit ID second: kzk supplies
                // the first, and each case below supplies the second.
                FSharpFunc<FSharpOption<string>,FSharpFunc<string,FSharpOption<IEnumerable<SearchResult>>>> toResult = new HitResultFunc(this,allEx);
                // These tags follow SearchTarget: 1 SymbolName, 2 SymbolNameYomi, 3
                // SymbolNameYomiEn, 4 Keyword, 5 Theme. Tag 0 (Symbol) falls to default.
                switch(searchT.Tag)
                {
                    case 1:
                        return Suggest.kzk(toResult,Suggest.kzm(matchT,input,symbolName)).Invoke("SymbolName");
                    case 2:
                        return Suggest.kzk(toResult,Suggest.kzm(matchT,input,symbolNameYomi)).Invoke("");
                    case 3:
                        return Suggest.kzk(toResult,Suggest.kzm(matchT,input,symbolNameYomiEn)).Invoke("");
                    case 4:
                        // TryFind returns the first keyword that matches, in list order, and that
                        // keyword becomes the result's matched text.
                        return Suggest.ToSearchResultOption(this,allEx,SeqModule.TryFind<string>(new KeywordMatcher(matchT,input), keywords),"Keyword");
                    case 5:
                        // Exists stops at the first matching theme. A theme hit, unlike a keyword
                        // hit, records no matched text, so its keyword field is "".
                        return Suggest.kzk(toResult, SeqModule.Exists<string>(new ThemeMatcher(matchT,input),themes)).Invoke("");
                    default:
                        // Any tag outside 1 to 5, including Symbol's 0, searches the code itself
                        // and tags the hit "Symbol".
                        return Suggest.kzk(toResult,Suggest.kzm(matchT,input,symbol)).Invoke("Symbol");
                }
            }

            /// <summary>
            /// Builds the display label for one (exchange, division) pair from the two static maps,
            /// so the label depends on the maps current at call time.
            /// </summary>
            internal string getExchangeName(string ex,string div)
            {
                // If either map is still empty, every label is "". Once both maps are filled,
                // indexing an FSharpMap throws for an exchange or division code that is not in it.
                if(_exchangeMap.IsEmpty || _divisionMap.IsEmpty)
                    return "";
                // Appends "*" to the main exchange's label. For example, if ex "E" maps to "Ex"
                // and div "D" maps to "Dv", the main exchange gives "ExDv*" and any other exchange
                // gives "ExDv".
                string mainMark = string.Equals(ex, mainExchange) ? "*" : "";
                return string.Format("{0}{1}{2}", _exchangeMap[ex], _divisionMap[div], mainMark);
            }
        }


        [Serializable]
        public partial class SuggestMgr:ISuggestMgr
        {
            /// <summary>
            /// Names the storage entry that StoreSuggestResult writes the raw dictionary JSON to.
            /// </summary>
            internal string _suggestFileName;
            /// <summary>
            /// Holds the parsed symbols as a fully built F# list once parse succeeds. search and
            /// getMainExchange read it on each call, so a new parse affects only calls made after
            /// it.
            /// </summary>
            internal  IEnumerable<Suggest.SuggestSymbol> _suggestList;
            /// <summary>
            /// The last status set by parseAndUpdateSts; subscribe hands it to each new subscriber
            /// before any change event.
            /// </summary>
            internal  SuggestSts _suggestSts;
            /// <summary>
            /// Carries every status update; subscribe attaches handlers to its Publish side, and
            /// parseAndUpdateSts triggers it.
            /// </summary>
            internal  FSharpEvent<SuggestSts> _stsChanged;
            /// <summary>
            /// Reads the boolean update flag from a response body; StoreSuggestResult runs it and
            /// treats a parse error like a false flag.
            /// </summary>
            internal JsonParseUtil.JsonParser<bool> getUpdateFlagParser;
            /// <summary>
            /// Turns one KeywordItems element into a SuggestSymbol; SuggestSymbolParseFunc runs it
            /// for each item and throws when it fails.
            /// </summary>
            internal JsonParseUtil.JsonParser<SuggestSymbol> suggestListParser;
            /// <summary>
            /// The interface members forward to the internal methods of the same name, so the
            /// interface and internal callers share one implementation.
            /// </summary>
            void ISuggestMgr.Request()
            {
                  request();
            }
            IEnumerable<SearchResult> ISuggestMgr.Search(string input,bool allEx)
            {
                  var _this = this;
                  return _this.search(input, allEx);
            }
            FSharpOption<string> ISuggestMgr.GetMainExchange(string symbol)
            {
                  var _this = this;
                  return _this.getMainExchange(symbol);
            }
            IDisposable ISuggestMgr.Subscribe(FSharpFunc<Suggest.SuggestSts,Unit> onChanged)
            {
                  return subscribe(onChanged);
            }
            /// <summary>
            /// Turns a JSON object into a code-to-label map. For example, {"A":"Alpha","B":"Beta"}
            /// gives A→Alpha and B→Beta. A missing key makes jo[...] null, and calling Children on
            /// it then throws.
            /// </summary>
            internal FSharpMap<string,string> getNameAndValueMap(JToken jo)
            {
                  IEnumerable<JToken> children =jo.Children();
                  // Each child must be a JProperty. Map.ofSeq keeps the last value when a name is
                  // repeated, and values are stored through JToken.ToString.
                  return MapModule.OfSeq<string, string>(SeqModule.Map<JToken, Tuple<string, string>>(new PropertyToTuple(), children));
            }
            /// <summary>
            /// Loads a dictionary object: the two label maps first, then every KeywordItems
            /// element. If an item fails, the new maps stay in place while _suggestList keeps its
            /// earlier value, because the list is assigned only after ToList finishes.
            /// </summary>
            internal void parse(JToken jo)
            {
                  Suggest.SuggestMgr _this = this;
                  // These maps are static, so they are shared by every SuggestMgr, and each parse
                  // replaces them.
                  Suggest.SuggestSymbol.ExchangeMap = _this.getNameAndValueMap(jo["ExchangeMap"]);
                  Suggest.SuggestSymbol.DivisionMap = _this.getNameAndValueMap(jo["DivisionCodeMap"]);
                  // The cast throws InvalidCastException when KeywordItems exists but is not an
                  // array.
                  var kwd = (JArray)jo["KeywordItems"];
                  // ToList parses every item now. A bad item therefore throws here, not later
                  // during a search.
                  _suggestList = SeqModule.ToList<Suggest.SuggestSymbol>( SeqModule.Map<JToken, Suggest.SuggestSymbol>(new SuggestSymbolParseFunc(this), kwd));
            }
            /// <summary>
            /// Turns a fetched dictionary, or the lack of one, into a status. The request flow
            /// always passes isNullToNoData true, so there the status ends as Exist after a
            /// successful parse and as NoData otherwise.
            /// </summary>
            internal void parseAndUpdateSts<TToken>(TToken jo,bool isNullToNoData)where TToken:JToken
            {
                  Suggest.SuggestMgr _this = this;
                  // jo is compared as a reference, so any non-null token counts as present. An
                  // empty object is therefore parsed, fails in parse, and ends as NoData through
                  // the failure handler.
                  if(!(null == jo))
                  {
                      // The status is set to Exist before parsing. If parse throws, the exception
                      // escapes before Trigger runs, and the failure handler then reports NoData.
                      _suggestSts = Suggest.SuggestSts.Exist;
                      _this.parse(jo);
                  }
                  else
                  {
                    // With isNullToNoData false, a null token reports Downloading instead of
                    // NoData.
                    _suggestSts = isNullToNoData?Suggest.SuggestSts.NoData:Suggest.SuggestSts.Downloading;
                  }

                  // Fires on every call, even when the status has not changed.
                  _stsChanged.Trigger(_suggestSts);
            }
            /// <summary>
            /// Returns at once. Each call starts its own independent flow, and each flow writes the
            /// status and the shared static maps when it finishes.
            /// </summary>
            internal void request()
            {
                  // Delay postpones building the flow, including the service lookups in
                  // RequestSuggestionFlow, until the started computation runs. FSharpAsync.Start
                  // with a null cancellation token option runs it with the default token.
                  FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RequestSuggestionFlow(this));
                  // Starts the request without awaiting it. The result arrives only through the
                  // status event.
                  FSharpAsync.Start(computation, null);
            }
            /// <summary>
            /// The fold runs now and reads _suggestList once for each target. The SearchSymbols and
            /// Union sequences it builds are lazy, so matching and the exchange-label lookups
            /// happen while the caller enumerates the result.
            /// </summary>
            internal IEnumerable<SearchResult> search(string input,bool allEx)
            {
                // The fold runs the targets in this list order. Enumerable.Union keeps the first
                // occurrence of each item, so a symbol/exchange pair already found by an earlier
                // target is not repeated. For example, a code hit on Symbol/First shadows the same
                // row found again by Keyword. Reordering the list changes both the ranking and
                // which hitID and keyword survive.
                return SeqModule.Fold<Tuple<SearchTarget,MatchType>,IEnumerable<SearchResult>>(new UnionSearchResults(this,input,allEx,new SearchResultComparer())
                ,SeqModule.Empty<SearchResult>()
                ,FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.Symbol,MatchType.First),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolName,MatchType.First),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolName,MatchType.Partial),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolNameYomi,MatchType.First),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolNameYomi,MatchType.Partial),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolNameYomiEn,MatchType.First),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.SymbolNameYomiEn,MatchType.Partial),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.Keyword,MatchType.Partial),FSharpList<Tuple<SearchTarget,MatchType>>.Cons(new Tuple<SearchTarget,MatchType>(SearchTarget.Theme,MatchType.Partial),FSharpList<Tuple<SearchTarget,MatchType>>.Empty))))))))));
            }
            internal FSharpOption<string> getMainExchange(string symbol)
            {
                  // The comparison is ordinal and case-sensitive, so "abc" does not find a symbol
                  // coded "ABC".
                  FSharpFunc<SuggestSymbol,bool> predicate = new SymbolEqualityPredicate(symbol);
                  // Returns the main exchange of the first symbol whose code is equal, or None
                  // when no symbol matches.
                  return OptionModule.Map<SuggestSymbol, string>(new MainExchangeSelector(), SeqModule.TryFind<SuggestSymbol>(predicate, _suggestList));
            }
            /// <summary>
            /// onChanged is called before it is subscribed. It receives the current value first,
            /// and after that only the changes triggered after the subscription.
            /// </summary>
            internal IDisposable subscribe(FSharpFunc<SuggestSts,Unit> onChanged)
            {
                  // The current status is delivered immediately, so a late subscriber does not
                  // wait for the next change.
                  onChanged.Invoke(_suggestSts);                  
                  return CommonExtensions.SubscribeToObservable<SuggestSts>(_stsChanged.Publish, onChanged);
            }
           
        }
        #endregion

        #region Closures
        [Serializable]
        internal sealed partial class HitResultFunc : OptimizedClosures.FSharpFunc<FSharpOption<string>, string, FSharpOption<IEnumerable<SearchResult>>>
        {
            /// <summary>
            /// Captures the symbol and allEx for the two-argument result function that Hit builds.
            /// As an optimized closure, it can be applied to the matched text alone and later to
            /// the hit ID, which is how kzk and Hit use it.
            /// </summary>
            public SuggestSymbol @this;
            public bool allEx;

            internal HitResultFunc(SuggestSymbol @this, bool allEx)
            {
                this.@this = @this;
                this.allEx = allEx;
            }

            /// <summary>
            /// Given both arguments, it passes everything to ToSearchResultOption, so a None
            /// matched value yields None.
            /// </summary>
            public override FSharpOption<IEnumerable<SearchResult>> Invoke(FSharpOption<string> matched, string hitID)
            {
                return Suggest.ToSearchResultOption(this.@this, allEx, matched, hitID);
            }
        }

        /// <summary>
        /// Predicate for TryFind over a symbol's keywords: kzm with the captured mode and input.
        /// TryFind stops at the first keyword for which it returns true.
        /// </summary>
        [Serializable]
        internal sealed class KeywordMatcher : FSharpFunc<string, bool>
        {
            public MatchType matchT;
            public string input;

            internal KeywordMatcher(MatchType matchT, string input)
            {
                this.matchT = matchT;
                this.input = input;
            }

            public override bool Invoke(string kw)
            {
                return Suggest.kzm(matchT, input, kw);
            }
        }

        /// <summary>
        /// Runs the same test as KeywordMatcher but is used with Exists over themes, where only
        /// whether any theme matched matters.
        /// </summary>
        [Serializable]
        internal sealed class ThemeMatcher : FSharpFunc<string, bool>
        {
            public MatchType matchT;
            public string input;

            internal ThemeMatcher(MatchType matchT, string input)
            {
                this.matchT = matchT;
                this.input = input;
            }

            public override bool Invoke(string kw)
            {
                return Suggest.kzm(matchT, input, kw);
            }
        }

        [Serializable]
        internal sealed partial class ExchangeResultMapper : FSharpFunc<Tuple<string, string>, SearchResult>
        {
            /// <summary>
            /// Turns each (exchange, division) pair of a matched symbol into one SearchResult for
            /// the allEx search. x is the matched text and fills the keyword field, and hitID names
            /// the field that hit.
            /// </summary>
            public SuggestSymbol @this;
            public string hitID;
            public string x;

            internal ExchangeResultMapper(SuggestSymbol @this, string hitID, string x)
            {
                this.@this = @this;
                this.hitID = hitID;
                this.x = x;
            }

            /// <summary>
            /// The exchange code goes into the result unchanged and, together with the division,
            /// into getExchangeName for the label. The division code itself is not kept in the
            /// result.
            /// </summary>
            public override SearchResult Invoke(Tuple<string, string> exAndDiv)
            {
                string exchange = exAndDiv.Item1;
                string division = exAndDiv.Item2;
                return new SearchResult(this.@this.symbol, this.@this.symbolName, this.@this.category, exchange, this.@this.getExchangeName(exchange, division), x, hitID);
            }
        }

        [Serializable]
        internal sealed partial class MainExchangePredicate : FSharpFunc<Tuple<string, string>, bool>
        {
            /// <summary>
            /// Selects the pair whose exchange equals the symbol's mainExchange, ordinal and
            /// case-sensitive. When several pairs share that exchange, Find takes the first one.
            /// </summary>
            public SuggestSymbol @this;

            internal MainExchangePredicate(SuggestSymbol @this)
            {
                this.@this = @this;
            }

            public override bool Invoke(Tuple<string, string> exAndDiv)
            {
                return string.Equals(exAndDiv.Item1, this.@this.mainExchange);
            }
        }

        [Serializable]
        internal sealed class JTokenInvariantTextA : FSharpFunc<JToken, string>
        {
            /// <summary>
            /// A null token gives "". Formattable values are printed with the invariant culture, so
            /// a number such as 1.5 reads "1.5" in any locale.
            /// </summary>
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Wraps a string as a successful parser result through jparser.Return.
        /// </summary>
        [Serializable]
        internal sealed class StringParserReturn : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            public override JsonParseUtil.JsonParser<string> Invoke(string value)
            {
                return JsonParseUtil.jparser.Return<string>(value);
            }
        }

        /// <summary>
        /// Converts a JSON token to bool with Json.NET's explicit conversion operator.
        /// </summary>
        [Serializable]
        internal sealed class JTokenBoolConverter : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                // The explicit cast throws if the token is not a boolean.
                return (bool)jt;
            }
        }

        /// <summary>
        /// Wraps a bool as a successful parser result through jparser.Return, like
        /// StringParserReturn does for strings.
        /// </summary>
        [Serializable]
        internal sealed class BoolParserReturn : FSharpFunc<bool, JsonParseUtil.JsonParser<bool>>
        {
            public override JsonParseUtil.JsonParser<bool> Invoke(bool value)
            {
                return JsonParseUtil.jparser.Return<bool>(value);
            }
        }

        /// <summary>
        /// Converts a token the same way as JTokenInvariantTextA. A JSON object or array is not
        /// IFormattable and falls to ToString, which gives its JSON text instead of a single value.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantTextB : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads the Division field for DivisionPairParserStep. A JSON string gives its text
        /// without quotes and a number such as 12 gives "12", which is the form DivisionMap is
        /// indexed with.
        /// </summary>
        [Serializable]
        internal sealed class DivisionTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Second half of the pair parser: holds the exchange already read and returns (exchange,
        /// division) once the division is known.
        /// </summary>
        [Serializable]
        internal sealed class DivisionPairReturn : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
        {
            public string exchange;

            internal DivisionPairReturn(string exchange)
            {
                this.exchange = exchange;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string division)
            {
                return JsonParseUtil.jparser.Return<Tuple<string, string>>(new Tuple<string, string>(exchange, division));
            }
        }

        /// <summary>
        /// Given the exchange text of one ExchangeAndDivisions element, builds the parser that
        /// reads the rest of that pair.
        /// </summary>
        [Serializable]
        internal sealed class DivisionPairParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
        {
            public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string exchange)
            {
                // Reads Division after the exchange and pairs the two, so Item1 is always the
                // exchange and Item2 the division.
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string>>(JsonParseUtil.atAs<string>("Division", new DivisionTextConverter()), new DivisionPairReturn(exchange));
            }
        }

        /// <summary>
        /// Performs the same invariant-culture text conversion as JTokenInvariantTextA, so equal
        /// tokens give equal strings.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantTextC : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads SymbolName in SymbolNameParserStep. A null token gives "" rather than null, so the
        /// name is still tested by kzm and matches an empty input.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads SymbolNameYomi in SymbolNameYomiParserStep, with the same null and culture
        /// handling as the other text converters.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameYomiTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads SymbolNameYomiEn in SymbolNameYomiEnParserStep; a number-valued field is printed
        /// with the invariant culture.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameYomiEnTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads MainExchange. Its text must equal an exchange code in ExchangeAndDivisions,
        /// because MainExchangePredicate compares the two strings ordinally.
        /// </summary>
        [Serializable]
        internal sealed class MainExchangeTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Reads Category. The category is copied into every SearchResult of the symbol and is
        /// never searched.
        /// </summary>
        [Serializable]
        internal sealed class CategoryTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                    return "";
                var formattable = token as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        /// <summary>
        /// Treats the KeywordList token as the sequence of its child tokens, which for a JSON array
        /// are its elements. The tokens stay unconverted until SuggestSymbolBuilder maps them to
        /// strings.
        /// </summary>
        [Serializable]
        internal sealed class KeywordSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return Operators.CreateSequence<JToken>(sequence);
            }
        }

        /// <summary>
        /// Treats the ThemeList token as the sequence of its child tokens, like KeywordSequence
        /// does for keywords.
        /// </summary>
        [Serializable]
        internal sealed class ThemeSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return Operators.CreateSequence<JToken>(sequence);
            }
        }

        /// <summary>
        /// Value&lt;string&gt; gives the text of a JSON value and null for a JSON null. kzm treats
        /// a null entry as no match.
        /// </summary>
        [Serializable]
        internal sealed class ThemeTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken x)
            {
                return Newtonsoft.Json.Linq.Extensions.Value<string>(x);
            }
        }

        /// <summary>
        /// Uses the same Value&lt;string&gt; conversion as ThemeTextConverter, so a JSON null entry
        /// becomes null and never matches.
        /// </summary>
        [Serializable]
        internal sealed class KeywordTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken x)
            {
                return Newtonsoft.Json.Linq.Extensions.Value<string>(x);
            }
        }

        /// <summary>
        /// Last step of the item parser: holds every field read so far and, given the parsed
        /// exchange and division pairs, returns the finished SuggestSymbol.
        /// </summary>
        [Serializable]
        internal sealed class SuggestSymbolBuilder : FSharpFunc<Tuple<string, string>[], JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;
            public string symbolNameYomiEn;
            public string mainExchange;
            public string category;
            public IEnumerable<JToken> keywordTokens;
            public IEnumerable<JToken> themeTokens;

            internal SuggestSymbolBuilder(string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn, string mainExchange, string category, IEnumerable<JToken> keywordTokens, IEnumerable<JToken> themeTokens)
            {
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolNameYomiEn = symbolNameYomiEn;
                this.mainExchange = mainExchange;
                this.category = category;
                this.keywordTokens = keywordTokens;
                this.themeTokens = themeTokens;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(Tuple<string, string>[] exAndDivs)
            {
                IEnumerable<Tuple<string, string>> exAndDivSeq = SeqModule.OfArray<Tuple<string, string>>(exAndDivs);
                // The keyword and theme sequences come from SeqModule.Map, which is lazy, so the
                // symbol keeps the JSON tokens and converts them on every enumeration. Both
                // converters call Value<string>.
                return JsonParseUtil.jparser.Return<SuggestSymbol>(new SuggestSymbol(symbol, symbolName, symbolNameYomi, symbolNameYomiEn, mainExchange, category, SeqModule.Map<JToken, string>(new ThemeTextConverter(), keywordTokens), SeqModule.Map<JToken, string>(new KeywordTextConverter(), themeTokens), exAndDivSeq));
            }
        }

        /// <summary>
        /// Runs after the theme tokens are read and reads the ExchangeAndDivisions array. A failure
        /// there fails the whole item.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeDivisionParserStep : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;
            public string symbolNameYomiEn;
            public string mainExchange;
            public string category;
            public IEnumerable<JToken> keywordTokens;

            internal ExchangeDivisionParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn, string mainExchange, string category, IEnumerable<JToken> keywordTokens)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolNameYomiEn = symbolNameYomiEn;
                this.mainExchange = mainExchange;
                this.category = category;
                this.keywordTokens = keywordTokens;
            }

            /// <summary>
            /// The themeTokens argument is the ThemeList result, passed on to SuggestSymbolBuilder
            /// together with the keyword tokens captured earlier.
            /// </summary>
            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(IEnumerable<JToken> themeTokens)
            {
                // Each ExchangeAndDivisions element is read with exAndDivParser into an (exchange,
                // division) pair.
                return JsonParseUtil.jparser.Bind<Tuple<string, string>[], SuggestSymbol>(JsonParseUtil.parseAt<Tuple<string, string>[]>("ExchangeAndDivisions", JsonParseUtil.arrayAs<Tuple<string, string>>(exAndDivParser)), new SuggestSymbolBuilder(symbol, symbolName, symbolNameYomi, symbolNameYomiEn, mainExchange, category, keywordTokens, themeTokens));
            }
        }

        /// <summary>
        /// Runs after the keyword tokens are read; it reads ThemeList and hands the result to
        /// ExchangeDivisionParserStep.
        /// </summary>
        [Serializable]
        internal sealed class ThemeListParserStep : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;
            public string symbolNameYomiEn;
            public string mainExchange;
            public string category;

            internal ThemeListParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn, string mainExchange, string category)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolNameYomiEn = symbolNameYomiEn;
                this.mainExchange = mainExchange;
                this.category = category;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(IEnumerable<JToken> keywordTokens)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<IEnumerable<JToken>> themeParser = JsonParseUtil.atAs<IEnumerable<JToken>>("ThemeList", new ThemeSequence());
                IEnumerable<JToken> noTokens = SeqModule.Empty<JToken>();
                // The theme parser and the empty sequence are combined by JsonParseUtil's <|>
                // operator, and the combined parser's result is bound to the next step.
                return builder.Bind<IEnumerable<JToken>, SuggestSymbol>(FSharpFunc<JsonParseUtil.JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast<JsonParseUtil.JsonParser<IEnumerable<JToken>>>(JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(), themeParser, noTokens), new ExchangeDivisionParserStep(exAndDivParser, symbol, symbolName, symbolNameYomi, symbolNameYomiEn, mainExchange, category, keywordTokens));
            }
        }

        /// <summary>
        /// Receives the category just read, reads KeywordList next, and passes the tokens to
        /// ThemeListParserStep.
        /// </summary>
        [Serializable]
        internal sealed class KeywordListParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;
            public string symbolNameYomiEn;
            public string mainExchange;

            internal KeywordListParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn, string mainExchange)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolNameYomiEn = symbolNameYomiEn;
                this.mainExchange = mainExchange;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string category)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<IEnumerable<JToken>> keywordParser = JsonParseUtil.atAs<IEnumerable<JToken>>("KeywordList", new KeywordSequence());
                IEnumerable<JToken> noTokens = SeqModule.Empty<JToken>();
                // The KeywordList parser is combined with the empty sequence by the same <|>
                // operator that ThemeListParserStep uses for ThemeList.
                return builder.Bind<IEnumerable<JToken>, SuggestSymbol>(FSharpFunc<JsonParseUtil.JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast<JsonParseUtil.JsonParser<IEnumerable<JToken>>>(JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(), keywordParser, noTokens), new ThemeListParserStep(exAndDivParser, symbol, symbolName, symbolNameYomi, symbolNameYomiEn, mainExchange, category));
            }
        }

        /// <summary>
        /// Receives the main exchange just read and reads Category next.
        /// </summary>
        [Serializable]
        internal sealed class CategoryParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;
            public string symbolNameYomiEn;

            internal CategoryParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName, string symbolNameYomi, string symbolNameYomiEn)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
                this.symbolNameYomiEn = symbolNameYomiEn;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string mainExchange)
            {
                return JsonParseUtil.jparser.Bind<string, SuggestSymbol>(JsonParseUtil.atAs<string>("Category", new CategoryTextConverter()), new KeywordListParserStep(exAndDivParser, symbol, symbolName, symbolNameYomi, symbolNameYomiEn, mainExchange));
            }
        }

        /// <summary>
        /// Receives SymbolNameYomiEn and reads MainExchange next.
        /// </summary>
        [Serializable]
        internal sealed class MainExchangeParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;
            public string symbolNameYomi;

            internal MainExchangeParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName, string symbolNameYomi)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
                this.symbolNameYomi = symbolNameYomi;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string symbolNameYomiEn)
            {
                return JsonParseUtil.jparser.Bind<string, SuggestSymbol>(JsonParseUtil.atAs<string>("MainExchange", new MainExchangeTextConverter()), new CategoryParserStep(exAndDivParser, symbol, symbolName, symbolNameYomi, symbolNameYomiEn));
            }
        }

        /// <summary>
        /// Receives SymbolNameYomi and reads SymbolNameYomiEn next.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameYomiEnParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;
            public string symbolName;

            internal SymbolNameYomiEnParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol, string symbolName)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
                this.symbolName = symbolName;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string symbolNameYomi)
            {
                return JsonParseUtil.jparser.Bind<string, SuggestSymbol>(JsonParseUtil.atAs<string>("SymbolNameYomiEn", new SymbolNameYomiEnTextConverter()), new MainExchangeParserStep(exAndDivParser, symbol, symbolName, symbolNameYomi));
            }
        }

        /// <summary>
        /// Receives SymbolName and reads SymbolNameYomi next.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameYomiParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;
            public string symbol;

            internal SymbolNameYomiParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser, string symbol)
            {
                this.exAndDivParser = exAndDivParser;
                this.symbol = symbol;
            }

            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string symbolName)
            {
                return JsonParseUtil.jparser.Bind<string, SuggestSymbol>(JsonParseUtil.atAs<string>("SymbolNameYomi", new SymbolNameYomiTextConverter()), new SymbolNameYomiEnParserStep(exAndDivParser, symbol, symbolName));
            }
        }

        /// <summary>
        /// First step after Symbol. exAndDivParser is carried down unchanged until
        /// ExchangeDivisionParserStep uses it for the pairs.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameParserStep : FSharpFunc<string, JsonParseUtil.JsonParser<SuggestSymbol>>
        {
            public JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser;

            internal SymbolNameParserStep(JsonParseUtil.JsonParser<Tuple<string, string>> exAndDivParser)
            {
                this.exAndDivParser = exAndDivParser;
            }

            /// <summary>
            /// The per-item parser is a chain of binds that reads the fields in this order: Symbol,
            /// SymbolName, SymbolNameYomi, SymbolNameYomiEn, MainExchange, Category, KeywordList,
            /// ThemeList, ExchangeAndDivisions. Each step carries the values read so far into the
            /// next step.
            /// </summary>
            public override JsonParseUtil.JsonParser<SuggestSymbol> Invoke(string symbol)
            {
                return JsonParseUtil.jparser.Bind<string, SuggestSymbol>(JsonParseUtil.atAs<string>("SymbolName", new SymbolNameTextConverter()), new SymbolNameYomiParserStep(exAndDivParser, symbol));
            }
        }

        /// <summary>
        /// Used by getNameAndValueMap. For a JSON string value, ToString gives the text without
        /// quotes, so a label is stored as plain text.
        /// </summary>
        [Serializable]
        internal sealed class PropertyToTuple : FSharpFunc<JToken, Tuple<string, string>>
        {
            public override Tuple<string, string> Invoke(JToken x)
            {
                // The cast throws for any child that is not a property.
                var property = (JProperty)x;
                return new Tuple<string, string>(property.Name, property.Value.ToString());
            }
        }

        [Serializable]
        internal sealed partial class SuggestSymbolParseFunc : FSharpFunc<JToken, SuggestSymbol>
        {
            /// <summary>
            /// Adapter that SeqModule.Map runs on each KeywordItems element in parse; it applies
            /// the item parser and unwraps its success value.
            /// </summary>
            public SuggestMgr @this;

            internal SuggestSymbolParseFunc(SuggestMgr @this)
            {
                this.@this = @this;
            }

            public override SuggestSymbol Invoke(JToken s)
            {
                // item is the function wrapped by the JsonParser; applying it to the element gives
                // either a success carrying the symbol or an error.
                JsonParseUtil.JsonParseResult<SuggestSymbol> result = this.@this.suggestListParser.item.Invoke(s);
                var success = result as JsonParseUtil.JsonParseResult<SuggestSymbol>.JParseSuccess;
                if (success != null)
                    return success.item1;
                // A single item that fails to parse aborts the whole dictionary.
                throw new Exception("suggest parser failed.");
            }
        }

        [Serializable]
        internal sealed partial class StoreSuggestResult : FSharpFunc<SuggestResponse, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Response handler bound after the request; it uses the update flag to decide whether
            /// to store and parse the body.
            /// </summary>
            public SuggestMgr @this;
            public IStorageMgr storageMgr;

            internal StoreSuggestResult(SuggestMgr @this, IStorageMgr storageMgr)
            {
                this.@this = @this;
                this.storageMgr = storageMgr;
            }

            /// <summary>
            /// All of its work, including parse and the status event, runs synchronously before the
            /// Zero computation is returned.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(SuggestResponse response)
            {
                JToken json = null;
                // Any response other than Success skips straight to the status update below, and
                // its error details are not examined.
                var success = response as SuggestResponse.Success;
                if (success != null)
                {
                    JToken content = success.item;
                    JsonParseUtil.JsonParseResult<bool> flagResult = this.@this.getUpdateFlagParser.item.Invoke(content);
                    // The dictionary counts as updated only when the flag parses successfully and
                    // is true. A parse error or a false flag leaves json null, which yields NoData
                    // below.
                    bool updated = !(flagResult is JsonParseUtil.JsonParseResult<bool>.JParseError) && ((JsonParseUtil.JsonParseResult<bool>.JParseSuccess)flagResult).item1;
                    if (updated)
                    {
                        // The raw content is written to storage before it is parsed, so a file is
                        // stored even if parsing it later throws.
                        storageMgr.WriteAsString(this.@this._suggestFileName, content.ToString());
                        json = content;
                    }
                }
                // This runs for failed responses too. json is null there, so subscribers are told
                // NoData.
                this.@this.parseAndUpdateSts<JToken>(json, true);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs the request computation and passes its result to the binder, like let! in an async
        /// block.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<SuggestResponse> computation;
            public FSharpFunc<SuggestResponse, FSharpAsync<Unit>> binder;

            internal AsyncBindStep(FSharpAsync<SuggestResponse> computation, FSharpFunc<SuggestResponse, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// AsyncPrimitives.Bind continues the same activation, so exceptions from the binder
            /// propagate to the surrounding try/with.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, SuggestResponse>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class RequestSuggestionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Delayed body of the request: resolves the REST requester, sends the request, and
            /// binds the response to StoreSuggestResult.
            /// </summary>
            public SuggestMgr @this;
            public IStorageMgr storageMgr;

            internal RequestSuggestionAsync(SuggestMgr @this, IStorageMgr storageMgr)
            {
                this.@this = @this;
                this.storageMgr = storageMgr;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The requester is looked up from the service registry each time the flow runs.
                // Because this happens inside the delayed computation wrapped by TryRequestAsync,
                // a failure here becomes NoData.
                IRestRequester requester = (IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester));
                // Sends the GET for the SuggestionDictionary resource. Its result is the Success
                // or error value that StoreSuggestResult examines.
                FSharpAsync<SuggestResponse> requestAsync = requester.Request(HttpMethod.Get, "SuggestionDictionary", string.Format("Hash={0}", ""), false, null);
                FSharpFunc<SuggestResponse, FSharpAsync<Unit>> onResponse = new StoreSuggestResult(this.@this, storageMgr);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindStep(requestAsync, onResponse));
            }
        }

        [Serializable]
        internal sealed partial class SuggestFailureHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// Handler for TryRequestAsync. It reports NoData for any exception and returns Some,
            /// which marks the exception as handled.
            /// </summary>
            public SuggestMgr @this;

            internal SuggestFailureHandler(SuggestMgr @this)
            {
                this.@this = @this;
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                // Any exception in the request or the parse becomes NoData and is swallowed, so
                // the async flow always completes normally.
                this.@this.parseAndUpdateSts<JToken>(null, true);
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        [Serializable]
        internal sealed partial class TryRequestAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Wraps the request in try/with, so exceptions from the request, StoreSuggestResult or
            /// parse reach SuggestFailureHandler.
            /// </summary>
            public SuggestMgr @this;
            public FSharpAsync<Unit> computation;

            internal TryRequestAsync(SuggestMgr @this, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new SuggestFailureHandler(this.@this));
            }
        }

        [Serializable]
        internal sealed partial class RequestSuggestionFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Root of the flow started by request: resolves the storage manager and then runs the
            /// delayed request inside TryRequestAsync.
            /// </summary>
            public SuggestMgr @this;

            internal RequestSuggestionFlow(SuggestMgr @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The storage manager is resolved here, before the try/with wrapper is built
                // around the request.
                IStorageMgr storageMgr = (IStorageMgr)MELSALIN.Services.resolveByType(typeof(IStorageMgr));
                FSharpAsync<Unit> requestAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RequestSuggestionAsync(this.@this, storageMgr));
                return AsyncPrimitives.MakeAsync<Unit>(new TryRequestAsync(this.@this, requestAsync));
            }
        }

        [Serializable]
        internal sealed partial class SearchResultComparer : IEqualityComparer<SearchResult>
        {
            /// <summary>
            /// search creates one instance of this comparer for each call and uses it for every
            /// Union step of that search.
            /// </summary>
            bool IEqualityComparer<SearchResult>.Equals(SearchResult x, SearchResult y)
            {
                // Two results count as duplicates when symbol and exchange are equal. The name,
                // category, keyword and hitID fields are ignored.
                return string.Equals(x.symbol, y.symbol) && string.Equals(x.exchange, y.exchange);
            }

            int IEqualityComparer<SearchResult>.GetHashCode(SearchResult x)
            {
                // The hash combines the same two fields that Equals compares, which keeps Union
                // consistent. Both fields must be non-null here.
                return x.symbol.GetHashCode() + x.exchange.GetHashCode();
            }
        }

        [Serializable]
        internal sealed partial class UnionSearchResults : OptimizedClosures.FSharpFunc<IEnumerable<SearchResult>, Tuple<SearchTarget, MatchType>, IEnumerable<SearchResult>>
        {
            /// <summary>
            /// Fold step for search. acc holds the results of earlier targets, and the pair names
            /// the next target and match mode.
            /// </summary>
            public SuggestMgr @this;
            public string input;
            public bool allEx;
            public IEqualityComparer<SearchResult> comparer;

            internal UnionSearchResults(SuggestMgr @this, string input, bool allEx, IEqualityComparer<SearchResult> comparer)
            {
                this.@this = @this;
                this.input = input;
                this.allEx = allEx;
                this.comparer = comparer;
            }

            public override IEnumerable<SearchResult> Invoke(IEnumerable<SearchResult> acc, Tuple<SearchTarget, MatchType> targetAndMatch)
            {
                // Each fold step rescans the whole symbol list for one target/match pair, so a
                // search costs one pass per entry in the target list.
                return Enumerable.Union<SearchResult>(acc, Suggest.SearchSymbols(input, allEx, targetAndMatch.Item1, targetAndMatch.Item2, this.@this._suggestList), comparer);
            }
        }

        [Serializable]
        internal sealed partial class SearchSymbolChooser : FSharpFunc<SuggestSymbol, FSharpOption<IEnumerable<SearchResult>>>
        {
            /// <summary>
            /// Applies Hit, with one fixed target and mode held in the tupledArg fields, to each
            /// symbol for SeqModule.Choose.
            /// </summary>
            public string input;
            public bool allEx;
            public SearchTarget tupledArg0;
            public MatchType tupledArg1;

            internal SearchSymbolChooser(string input, bool allEx, SearchTarget tupledArg0, MatchType tupledArg1)
            {
                this.input = input;
                this.allEx = allEx;
                this.tupledArg0 = tupledArg0;
                this.tupledArg1 = tupledArg1;
            }

            public override FSharpOption<IEnumerable<SearchResult>> Invoke(SuggestSymbol s)
            {
                return s.Hit(tupledArg0, tupledArg1, input, allEx);
            }
        }

        /// <summary>
        /// Projects a found symbol to its mainExchange for OptionModule.Map in getMainExchange. A
        /// found symbol whose mainExchange is null still gives Some.
        /// </summary>
        [Serializable]
        internal sealed class MainExchangeSelector : FSharpFunc<SuggestSymbol, string>
        {
            public override string Invoke(SuggestSymbol x)
            {
                return x.mainExchange;
            }
        }

        /// <summary>
        /// Exact, ordinal match on the symbol code, used by TryFind in getMainExchange.
        /// </summary>
        [Serializable]
        internal sealed class SymbolEqualityPredicate : FSharpFunc<SuggestSymbol, bool>
        {
            public string symbol;

            internal SymbolEqualityPredicate(string symbol)
            {
                this.symbol = symbol;
            }

            public override bool Invoke(SuggestSymbol x)
            {
                return string.Equals(x.symbol, symbol);
            }
        }
        #endregion

        #region DTO
        /// <summary>
        /// Interface that SuggestMgr implements: Search takes the input and the allEx flag,
        /// GetMainExchange a symbol code, and Subscribe a status callback.
        /// </summary>
        [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
        public interface ISuggestMgr
        {
            /// <summary>
            /// Request returns immediately; its outcome is seen only through Subscribe.
            /// </summary>
            void Request(  );
            IEnumerable<MELSALIN.Model.Suggest.SearchResult> Search( string p0, bool p1 );
            FSharpOption<string> GetMainExchange( string p0 );
            IDisposable Subscribe( FSharpFunc<MELSALIN.Model.Suggest.SuggestSts,Unit> p0 );
        }
        [Serializable]
        [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
        public partial class SearchResult
        {
            /// <summary>
            /// keyword holds the matched text: the keyword for Keyword hits and "" otherwise. hitID
            /// holds "Symbol", "SymbolName", "Keyword" or "".
            /// </summary>
            internal  string symbolName;
            internal  string symbol;
            internal  string keyword;
            internal  string hitID;
            internal  string exchangeName;
            internal  string exchange;
            internal  string category;

            /// <summary>
            /// The constructor parameters run symbol, symbolName, category, exchange, exchangeName,
            /// keyword, hitID, which is not the field order above, so positional calls must follow
            /// this list.
            /// </summary>
            internal SearchResult(string symbol, string symbolName, string category, string exchange, string exchangeName, string keyword, string hitID)
            {
                this.symbolName = symbolName;
                this.symbol = symbol;
                this.keyword = keyword;
                this.hitID = hitID;
                this.exchangeName = exchangeName;
                this.exchange = exchange;
                this.category = category;
            }
        }
        /// <summary>
        /// Dictionary status with cases NoData (0), Downloading (1) and Exist (2). Each case is a
        /// shared instance from a static property, and equality, hashing and ordering all go by the
        /// tag alone.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.SumType)]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public sealed class SuggestSts : IEquatable<SuggestSts>, IStructuralEquatable, IComparable<SuggestSts>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The case number that Tag returns and that every comparison below uses.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Created once, so SuggestSts.NoData always returns the same instance.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SuggestSts _unique_NoData = new SuggestSts(0);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SuggestSts NoData
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_NoData;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsNoData
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 0;
                }
            }
            /// <summary>
            /// Shared Downloading instance. parseAndUpdateSts sets it only for a null token when
            /// isNullToNoData is false.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SuggestSts _unique_Downloading = new SuggestSts(1);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SuggestSts Downloading
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Downloading;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsDownloading
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 1;
                }
            }
            /// <summary>
            /// Shared Exist instance, set by parseAndUpdateSts just before a present token is
            /// parsed.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SuggestSts _unique_Exist = new SuggestSts(2);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SuggestSts Exist
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 2), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Exist;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsExist
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// Internal, so code outside the assembly gets cases only through the static
            /// properties.
            /// </summary>
            [DebuggerNonUserCodeAttribute]
            internal SuggestSts(int _tag)
            {
                this._tag = _tag;
            }

            [SpecialName]
            [DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay()
            {
                // The %+0.8A format prints the case name for the debugger display.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SuggestSts,string>>(new PrintfFormat<FSharpFunc<SuggestSts,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return _tag;
                }
            }

            public override string ToString()
            {
                // Prints the case name, so SuggestSts.Exist.ToString() gives "Exist".
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SuggestSts,string>>(new PrintfFormat<FSharpFunc<SuggestSts,string>,Unit,string,string,SuggestSts>("%+A")).Invoke(this);
            }

            /// <summary>
            /// null sorts first: null against null gives 0, null against a case gives -1, and a
            /// case against null gives 1. For example, NoData compared with Exist gives 0 - 2 = -2.
            /// </summary>
            public int CompareTo(SuggestSts obj)
            {
                var _this = this;
                if(null == _this)
                {
                    if(null == obj)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == obj)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            // Cases are ordered by tag, which is their declaration order. Tags are
                            // small, so the subtraction cannot overflow.
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// A null argument reaches the typed overload and gives 1. An argument of any other
            /// type makes the cast throw InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((SuggestSts)obj);
            }

            /// <summary>
            /// comp is not used, so the result always equals that of the typed CompareTo.
            /// </summary>
            public int CompareTo(object obj,IComparer comp)
            {
                SuggestSts _this = this;
                SuggestSts obj2 = (SuggestSts)obj;
                if(null == (object)_this)
                {
                    if(null == (object)obj2)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == (object)obj2)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj2._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// comp is not used; a null receiver gives 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return 0;
                }
                else
                {
                    // The hash is the tag, so equal cases always hash alike.
                    return _this._tag;
                }
            }

            /// <summary>
            /// Delegates to the structural overload, so the hash is the tag: NoData 0, Downloading
            /// 1, Exist 2.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// True only for another SuggestSts with the same tag. comp is not used, and an
            /// argument of another type gives false.
            /// </summary>
            public bool Equals(object obj,IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    var o=obj as SuggestSts;
                    if(null != o)
                    {
                        int x = _this._tag;
                        int y = o._tag;
                        return x == y;
                    }
                    else{
                        return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality by tag, so even a separately constructed instance with tag 2 equals
            /// Exist.
            /// </summary>
            public bool Equals(SuggestSts obj)
            {
                SuggestSts _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    if(null == obj)
                    {
                        return false;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        return x == y;
                    }
                }
            }

            /// <summary>
            /// An argument that is null or not a SuggestSts gives false; otherwise the typed Equals
            /// decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var o=obj as SuggestSts;
                if(null!=o) 
                {
                    return Equals(o);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Match mode with cases First (0), where the field must start with the input, and Partial
        /// (1), where it must contain it. kzm checks only whether Tag is 0.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.SumType)]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public sealed class MatchType : IEquatable<MatchType>, IStructuralEquatable, IComparable<MatchType>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Shared First instance. search uses it for the code, the name and both readings, but
            /// not for keywords or themes.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly MatchType _unique_First = new MatchType(0);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static MatchType First
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_First;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsFirst
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 0;
                }
            }
            /// <summary>
            /// Shared Partial instance. search uses it for the names, the readings, the keywords
            /// and the themes.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly MatchType _unique_Partial = new MatchType(1);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static MatchType Partial
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Partial;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsPartial
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 1;
                }
            }

            /// <summary>
            /// Internal, so outside code gets cases only through First and Partial.
            /// </summary>
            [DebuggerNonUserCodeAttribute]
            internal MatchType(int _tag)
            {
                this._tag = _tag;
            }

            [SpecialName]
            [DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MatchType,string>>(new PrintfFormat<FSharpFunc<MatchType,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Prints the case name, for example "Partial".
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MatchType,string>>(new PrintfFormat<FSharpFunc<MatchType,string>,Unit,string,string,MatchType>("%+A")).Invoke(this);
            }

            public int CompareTo(MatchType obj)
            {
                var _this = this;
                if(null == _this)
                {
                    if(null == obj)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == obj)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            // First (0) sorts before Partial (1).
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// Casts and delegates, so an argument of a different type throws InvalidCastException
            /// and null gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((MatchType)obj);
            }

            /// <summary>
            /// comp is not used; the result matches the typed CompareTo.
            /// </summary>
            public int CompareTo(object obj,IComparer comp)
            {
                MatchType _this = this;
                MatchType obj2 = (MatchType)obj;
                if(null == (object)_this)
                {
                    if(null == (object)obj2)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == (object)obj2)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj2._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// The hash is the tag, 0 for First and 1 for Partial; comp is not used.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return 0;
                }
                else
                {
                    return _this._tag;
                }
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another MatchType with the same tag; comp is not used.
            /// </summary>
            public bool Equals(object obj,IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    var o = obj as MatchType;
                    if(null != o)
                    {
                        int x = _this._tag;
                        int y = o._tag;
                        return x == y;
                    }
                    else{
                        return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality by tag, so any instance with tag 0 equals First.
            /// </summary>
            public bool Equals(MatchType obj)
            {
                MatchType _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    if(null == obj)
                    {
                        return false;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        return x == y;
                    }
                }
            }

            /// <summary>
            /// An argument that is null or of another type gives false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var o = obj as MatchType;
                if(null != o)
                {
                    return Equals(o);
                }
                else{
                    return false;
                }
            }
        }

        /// <summary>
        /// Field to search, with cases Symbol (0), SymbolName (1), SymbolNameYomi (2),
        /// SymbolNameYomiEn (3), Keyword (4) and Theme (5). SuggestSymbol.Hit switches on these
        /// tags, so renumbering cases changes which field a target searches.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMappingAttribute(SourceConstructFlags.SumType)]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public sealed class SearchTarget : IEquatable<SearchTarget>, IStructuralEquatable, IComparable<SearchTarget>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Shared Symbol instance. Hit's default branch serves tag 0 and searches the code with
            /// hit ID "Symbol".
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_Symbol = new SearchTarget(0);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget Symbol
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Symbol;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsSymbol
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 0;
                }
            }
            /// <summary>
            /// Shared SymbolName instance. Hit's case 1 searches symbolName with hit ID
            /// "SymbolName".
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_SymbolName = new SearchTarget(1);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget SymbolName
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_SymbolName;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsSymbolName
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 1;
                }
            }
            /// <summary>
            /// Shared SymbolNameYomi instance. Hit's case 2 searches symbolNameYomi with an empty
            /// hit ID.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_SymbolNameYomi = new SearchTarget(2);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget SymbolNameYomi
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 2), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_SymbolNameYomi;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsSymbolNameYomi
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 2;
                }
            }
            /// <summary>
            /// Shared SymbolNameYomiEn instance. Hit's case 3 searches symbolNameYomiEn with an
            /// empty hit ID.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_SymbolNameYomiEn = new SearchTarget(3);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget SymbolNameYomiEn
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 3), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_SymbolNameYomiEn;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsSymbolNameYomiEn
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 3;
                }
            }
            /// <summary>
            /// Shared Keyword instance. Hit's case 4 records the first matching keyword as the
            /// matched text.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_Keyword = new SearchTarget(4);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget Keyword
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 4), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Keyword;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsKeyword
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 4;
                }
            }
            /// <summary>
            /// Shared Theme instance. Hit's case 5 reports whether any theme matched, with no
            /// matched text.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal static readonly SearchTarget _unique_Theme = new SearchTarget(5);

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public static SearchTarget Theme
            {
                [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 5), DebuggerNonUserCodeAttribute]
                get
                {
                    return _unique_Theme;
                }
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public bool IsTheme
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return Tag == 5;
                }
            }

            /// <summary>
            /// Internal, so outside code gets cases only through the static properties.
            /// </summary>
            [DebuggerNonUserCodeAttribute]
            internal SearchTarget(int _tag)
            {
                this._tag = _tag;
            }

            [SpecialName]
            [DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SearchTarget,string>>(new PrintfFormat<FSharpFunc<SearchTarget,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
            }

            [DebuggerNonUserCodeAttribute]
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCodeAttribute]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Prints the case name, so SearchTarget.Keyword gives "Keyword".
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SearchTarget,string>>(new PrintfFormat<FSharpFunc<SearchTarget,string>,Unit,string,string,SearchTarget>("%+A")).Invoke(this);
            }

            /// <summary>
            /// For example, Keyword (4) compared with SymbolName (1) gives 4 - 1 = 3. null sorts
            /// before any case.
            /// </summary>
            public int CompareTo(SearchTarget obj)
            {
                var _this = this;
                if(null == _this)
                {
                    if(null == obj)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == obj)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            // Ordering follows the tag order, Symbol (0) through Theme (5).
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// Casts and delegates, so an argument of a different type throws InvalidCastException
            /// and null gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((SearchTarget)obj);
            }

            /// <summary>
            /// comp is not used; the result matches the typed CompareTo.
            /// </summary>
            public int CompareTo(object obj,IComparer comp)
            {
                SearchTarget _this = this;
                SearchTarget obj2 = (SearchTarget)obj;
                if(null == (object)_this)
                {
                    if(null == (object)obj2)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if(null == (object)obj2)
                    {
                        return 1;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj2._tag;
                        if(x == y)
                        {
                            return 0;
                        }
                        else
                        {
                            return x - y;
                        }
                    }
                }
            }

            /// <summary>
            /// The hash is the tag, 0 through 5; comp is not used.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return 0;
                }
                else
                {
                    return _this._tag;
                }
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another SearchTarget with the same tag; comp is not used.
            /// </summary>
            public bool Equals(object obj,IEqualityComparer comp)
            {
                var _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    var o = obj as SearchTarget;
                    if(null != o)
                    {
                        int x = _this._tag;
                        int y = o._tag;
                        return x == y;
                    }
                    else{
                        return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality by tag, so any instance with tag 4 equals Keyword.
            /// </summary>
            public bool Equals(SearchTarget obj)
            {
                var _this = this;
                if(null == _this)
                {
                    return obj is null;
                }
                else
                {
                    if(null == obj)
                    {
                        return false;
                    }
                    else
                    {
                        int x = _this._tag;
                        int y = obj._tag;
                        return x == y;
                    }
                }
            }

            /// <summary>
            /// An argument that is null or not a SearchTarget gives false; otherwise the tags
            /// decide.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var o = obj as SearchTarget;
                if(null != o)
                {
                    return Equals(o);
                }
                else{
                    return false;
                }
            }
        }
        #endregion
    }
}
