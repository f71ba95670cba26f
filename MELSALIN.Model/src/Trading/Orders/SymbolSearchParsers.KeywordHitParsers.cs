/*
 * Turns a JSON object into SymbolSearchCellVM cells, one per exchange entry, through a chain of
 * seven parser steps. ExchangeCodeParser starts the chain, and each Invoke reads one field with
 * JsonParseUtil.atAs, binds it, and builds the next step from every value collected so far plus
 * the new one. The read order is JsecCode, NumberOfDecimals, Price, JSecCodeName, Keyword,
 * SearchResultKeyword, and only the first two reads lack a fallback. SearchResultsBuilder ends the
 * chain: it turns the matched keywords into tags, orders the exchange entries, and maps each one
 * through SearchResultItemFactory and SearchResultCellFactory. The view model, OnTap and this0
 * pass unchanged through every step.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Model.JsonParseUtil;

namespace Trading.Orders
{
  internal static partial class SymbolSearchParsers
  {
    [global::System.Serializable]
    internal sealed partial class SearchResultsBuilder : FSharpFunc<global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken>, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// Invoke never reads this value itself. It only hands it to SearchResultCellFactory as the
      /// first argument, with OnTap, this0 and the tag list, so every cell built from one object
      /// gets the same instance.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      /// <summary>
      /// Invoked with the tapped cell's data; the same delegate is passed unchanged down every step
      /// of the chain.
      /// </summary>
      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      /// <summary>
      /// Shared reference cell rather than a copy, so an assignment made through it after parsing
      /// is visible to the cells built here.
      /// </summary>
      public FSharpRef<SymbolSearchVMBase> this0;

      /// <summary>
      /// _arg3, _arg4 and _arg5 come from the head of the chain and reach this class unchanged
      /// through the six earlier steps. Invoke passes them, in that order, as the first three
      /// arguments of SearchResultItemFactory.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      /// <summary>
      /// This is the second argument to SearchResultItemFactory. Nothing in the chain inspects or
      /// changes it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      /// <summary>
      /// This SecT value is carried by position like the strings around it and becomes the third
      /// argument of SearchResultItemFactory.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// Exchange entries of the hit; this array is what gets sorted into display order.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      /// <summary>
      /// Only the sequence reference is held. This class hands it to SearchResultItemFactory
      /// without enumerating it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      /// <summary>
      /// _arg10 and _arg11 are forwarded as they are to SearchResultItemFactory, right after _arg9,
      /// and are read nowhere else in this class.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// Invoke uses this value in two ways. Parsed with ParseInt32, it picks the sort branch and
      /// anchors the sort key. As raw text, it is forwarded to SearchResultItemFactory.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// This is the text that the JsecCode read produced through ExchangeCodeConverter. Unlike
      /// _arg12, it is not parsed here, only forwarded.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg13;

      /// <summary>
      /// This is the NumberOfDecimals text from DecimalsConverter. It is always a real read result,
      /// because that read has no fallback and a failure would stop the chain before this class is
      /// built.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg14;

      /// <summary>
      /// This is the Price text, or an empty string when the Price read fails.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg15;

      /// <summary>
      /// This is the JSecCodeName text, or an empty string when that read fails.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg16;

      /// <summary>
      /// This is the Keyword text, or an empty string when that read fails. It is the last value
      /// appended before the SearchResultKeyword read. Example: an object that holds only JsecCode
      /// and NumberOfDecimals arrives here with _arg15, _arg16 and _arg17 all empty and an empty
      /// tag list.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg17;

      /// <summary>
      /// KeywordResultsParser.Invoke builds this from its fifteen fields plus the Keyword text as
      /// _arg17. Ten of the sixteen parameters are strings, so if two of them are swapped at the
      /// call site, the code still compiles and the cells receive the wrong values.
      /// </summary>
      internal SearchResultsBuilder(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14, string _arg15, string _arg16, string _arg17)
      {
          this.@this = @this;
          this.OnTap = OnTap;
          // The FSharpRef object itself is stored, not its contents.
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          // Only the array reference is stored. Both branches in Invoke produce a new array
          // (Seq.sortBy followed by ToArray, or Array.sortBy), so the array the caller passed
          // keeps its original order.
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
          this._arg13 = _arg13;
          this._arg14 = _arg14;
          this._arg15 = _arg15;
          this._arg16 = _arg16;
          this._arg17 = _arg17;
      }

      /// <summary>
      /// _arg18 receives the matched-keyword tokens; an empty sequence is valid and gives cells
      /// with an empty tag list.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(global::System.Collections.Generic.IEnumerable<JToken> _arg18)
      {
        // Materialised once into a list so every cell shares the same matched keywords instead of
        // re-enumerating the JSON tokens for each exchange.
        FSharpList<string> tags = SeqModule.ToList<string>(SeqModule.Map<JToken, string>((FSharpFunc<JToken, string>)new JTokenToStringConverter(), _arg18));
        // _arg12 is the string handed to ExchangeCodeParser.Invoke and carried unchanged down the
        // chain. ParseInt32 throws on null or non-numeric text, so that value must already be an
        // integer string here.
        ExchangeCode mainExchange = (ExchangeCode)LanguagePrimitives.ParseInt32(_arg12);
        // sorted holds exactly the entries of _arg8, only reordered, so the returned array has one
        // cell per entry of _arg8. Example: if ExchangeSortKey gives the keys 5, 1 and 3, the
        // fallback branch yields the entries in the order 1, 3, 5.
        Tuple<ExchangeCode, string>[] sorted;
        // The main exchange is used as a sort anchor only when one of the hit's exchanges carries
        // it. Otherwise the list falls back to plain exchange-code order.
        if (ArrayModule.Exists<Tuple<ExchangeCode, string>>((FSharpFunc<Tuple<ExchangeCode, string>, bool>)new ExchangeMatchPredicate(mainExchange), _arg8))
        {
          // SeqModule.SortBy is a stable sort, so entries with equal keys from ExSortKey keep
          // their incoming order.
          sorted = SeqModule.ToArray<Tuple<ExchangeCode, string>>(SeqModule.SortBy<Tuple<ExchangeCode, string>, int>((FSharpFunc<Tuple<ExchangeCode, string>, int>)new ExSortKey(mainExchange), (IEnumerable<Tuple<ExchangeCode, string>>)_arg8));
        }
        else
        {
          // The sort key is the ExchangeCode value itself, so the order follows the enum's numeric
          // values, not the JSON order. An empty _arg8 yields an empty array and therefore no
          // cells.
          sorted = ArrayModule.SortBy<Tuple<ExchangeCode, string>, ExchangeCode>((FSharpFunc<Tuple<ExchangeCode, string>, ExchangeCode>)new ExchangeSortKey(), _arg8);
        }
        // Each exchange entry becomes one SearchResultItem and then one cell, in sorted order.
        // Both maps are lazy until ToArray, so the factories run exactly once per entry. The
        // parser never fails at this step; it always returns the built array.
        return JsonParseUtil.jparser.Return<SymbolSearchCellVM[]>(SeqModule.ToArray<SymbolSearchCellVM>(SeqModule.Map<SearchResultItem, SymbolSearchCellVM>((FSharpFunc<SearchResultItem, SymbolSearchCellVM>)new SearchResultCellFactory(this.@this, OnTap, this0, tags), SeqModule.Map<Tuple<ExchangeCode, string>, SearchResultItem>((FSharpFunc<Tuple<ExchangeCode, string>, SearchResultItem>)new SearchResultItemFactory(_arg3, _arg4, _arg5, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14, _arg15, _arg16, _arg17), (IEnumerable<Tuple<ExchangeCode, string>>)sorted))));
      }
    }

    [global::System.Serializable]
    internal sealed partial class KeywordResultsParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// Each step in this chain captures every value read so far and hands it to the next step by
      /// position. Inserting or reordering a constructor argument shifts all later _argN fields and
      /// silently swaps values.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      /// <summary>
      /// Unlike the fields around them, OnTap and this0 carry no DebuggerBrowsable attribute, so
      /// they stay visible in the debugger. This step passes both on untouched.
      /// </summary>
      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      /// <summary>
      /// The same reference cell object is forwarded. This step never dereferences it.
      /// </summary>
      public FSharpRef<SymbolSearchVMBase> this0;

      /// <summary>
      /// This is forwarded by position to SearchResultsBuilder. None of the parser steps reads it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// These exchange entries are still in their incoming order at this step. Sorting happens
      /// only in SearchResultsBuilder.Invoke.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      /// <summary>
      /// This sequence is carried along without being enumerated.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This is the string that ExchangeCodeParser.Invoke received. SearchResultsBuilder later
      /// turns it into the main exchange code.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// This is the JsecCode value, read first in the chain.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg13;

      /// <summary>
      /// This is the NumberOfDecimals value, read second.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg14;

      /// <summary>
      /// This is the Price text, or an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg15;

      /// <summary>
      /// This is the JSecCodeName text, or an empty string. KeywordParser.Invoke supplies it when
      /// it builds this step.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg16;

      /// <summary>
      /// The instance is created eagerly while KeywordParser.Invoke builds its Bind, before the
      /// Keyword field has been read. Its Invoke then runs only with the value that Bind passes on.
      /// </summary>
      internal KeywordResultsParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14, string _arg15, string _arg16)
      {
          // None of the parser steps dereferences @this. Every step before SearchResultsBuilder
          // holds it only to forward it.
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
          this._arg13 = _arg13;
          this._arg14 = _arg14;
          this._arg15 = _arg15;
          this._arg16 = _arg16;
      }

      /// <summary>
      /// _arg17 receives the keyword string produced by KeywordParser.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg17)
      {
        // The <|> alternative with an empty sequence means a missing or unparsable
        // SearchResultKeyword still produces cells, just with no matched keywords. Everything
        // gathered so far, plus the keyword in _arg17, is moved into the final builder.
        return JsonParseUtil.jparser.Bind<IEnumerable<JToken>, SymbolSearchCellVM[]>(FSharpFunc<JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast<JsonParser<IEnumerable<JToken>>>(JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(), JsonParseUtil.atAs<IEnumerable<JToken>>("SearchResultKeyword", new JTokenToChildSequenceB()), SeqModule.Empty<JToken>()), new SearchResultsBuilder(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14, _arg15, _arg16, _arg17));
      }
    }

    [global::System.Serializable]
    internal sealed partial class KeywordParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// This is held only so it can be passed to the next step. It is first used in
      /// SearchResultsBuilder.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      public FSharpRef<SymbolSearchVMBase> this0;

      /// <summary>
      /// This is forwarded unchanged. Because it is positional, it must stay in the fourth argument
      /// slot of every constructor in the chain.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// These are the unsorted exchange entries, forwarded unchanged.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This is the string that ExchangeCodeParser.Invoke received, which is still raw text at
      /// this step.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// This is the JsecCode value.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg13;

      /// <summary>
      /// This is the NumberOfDecimals value.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg14;

      /// <summary>
      /// This is the Price text, or an empty string when Price could not be read.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg15;

      /// <summary>
      /// SecCodeNameParser.Invoke creates this with its fourteen fields plus the JSecCodeName text
      /// as _arg15. Each step adds exactly one parameter to the previous step's list, at the end.
      /// </summary>
      internal KeywordParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14, string _arg15)
      {
          // This assignment order mirrors the parameter list and has no effect on behaviour. What
          // matters is the order of arguments at each call site.
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
          this._arg13 = _arg13;
          this._arg14 = _arg14;
          this._arg15 = _arg15;
      }

      /// <summary>
      /// _arg16 receives the security name produced by SecCodeNameParser.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg16)
      {
        // A missing Keyword field yields an empty string instead of failing the whole hit.
        return JsonParseUtil.jparser.Bind<string, SymbolSearchCellVM[]>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>("Keyword", new JTokenToInvariantTextK()), ""), new KeywordResultsParser(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14, _arg15, _arg16));
      }
    }

    [global::System.Serializable]
    internal sealed partial class SecCodeNameParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// This is forwarded unchanged down the chain.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      public FSharpRef<SymbolSearchVMBase> this0;

      /// <summary>
      /// This is forwarded by position and is not read in this step.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// These are the exchange entries, still unsorted.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This is the raw string given to ExchangeCodeParser.Invoke.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// This is the JsecCode value.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg13;

      /// <summary>
      /// This is the NumberOfDecimals value. Its presence is guaranteed here, because that read has
      /// no fallback.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg14;

      /// <summary>
      /// PriceParser.Invoke builds this with its thirteen fields plus the Price text as _arg14. The
      /// constructor runs before the Price read, when the Bind is assembled.
      /// </summary>
      internal SecCodeNameParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14)
      {
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
          this._arg13 = _arg13;
          this._arg14 = _arg14;
      }

      /// <summary>
      /// _arg15 receives the price text produced by PriceParser.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg15)
      {
        // A missing JSecCodeName field falls back to an empty string, so the hit still parses
        // without a security name.
        return JsonParseUtil.jparser.Bind<string, SymbolSearchCellVM[]>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>("JSecCodeName", new JTokenToInvariantTextJ()), ""), new KeywordParser(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14, _arg15));
      }
    }

    [global::System.Serializable]
    internal sealed partial class PriceParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// This is forwarded unchanged.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      public FSharpRef<SymbolSearchVMBase> this0;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// These are the exchange entries, passed along in their incoming order.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This is the raw string from ExchangeCodeParser.Invoke.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// This is the JsecCode value, the first field read by the chain.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg13;

      /// <summary>
      /// DecimalsParser.Invoke builds this with its twelve fields plus the NumberOfDecimals value
      /// as _arg13. Both values come from reads without a fallback, so this step exists only for
      /// objects that hold both fields in a form the converters accept.
      /// </summary>
      internal PriceParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12, string _arg13)
      {
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
          this._arg13 = _arg13;
      }

      /// <summary>
      /// _arg14 receives the decimals value produced by DecimalsParser.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg14)
      {
        // A missing Price field falls back to an empty string; the price stays text and is not
        // parsed to a number here.
        return JsonParseUtil.jparser.Bind<string, SymbolSearchCellVM[]>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>("Price", new JTokenToInvariantTextI()), ""), new SecCodeNameParser(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14));
      }
    }

    [global::System.Serializable]
    internal sealed partial class DecimalsParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// This is forwarded unchanged to PriceParser.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      public FSharpRef<SymbolSearchVMBase> this0;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// These are the exchange entries, forwarded without inspection.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This is the raw string that ExchangeCodeParser.Invoke received. It stays text until
      /// SearchResultsBuilder parses it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// ExchangeCodeParser.Invoke builds this with its eleven fields plus the JsecCode value as
      /// _arg12. No field has been read from the object before that JsecCode read.
      /// </summary>
      internal DecimalsParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11, string _arg12)
      {
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
          this._arg12 = _arg12;
      }

      /// <summary>
      /// _arg13 receives the exchange-code value produced by ExchangeCodeParser.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg13)
      {
        // NumberOfDecimals has no fallback: if it is absent or the converter rejects it, the Bind
        // fails and no cells are produced for this hit.
        return JsonParseUtil.jparser.Bind<string, SymbolSearchCellVM[]>(JsonParseUtil.atAs<string>("NumberOfDecimals", new DecimalsConverter()), new PriceParser(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13));
      }
    }

    [global::System.Serializable]
    internal sealed partial class ExchangeCodeParser : FSharpFunc<string, JsonParser<SymbolSearchCellVM[]>>
    {
      /// <summary>
      /// At the head of the chain, this instance is the one that every later step and every
      /// resulting cell receives.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SymbolSearchVMBase @this;

      public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap;

      public FSharpRef<SymbolSearchVMBase> this0;

      /// <summary>
      /// _arg3 through _arg11 are set once here. Every later step copies them forward without
      /// change, so they reach SearchResultItemFactory exactly as given to this constructor.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg3;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg4;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public SecT _arg5;

      /// <summary>
      /// This array is passed all the way to SearchResultsBuilder. Its length decides how many
      /// cells the chain returns.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Tuple<ExchangeCode, string>[] _arg8;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerable<global::Newtonsoft.Json.Linq.JToken> _arg9;

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg10;

      /// <summary>
      /// This is the last value fixed at construction. The string passed to Invoke becomes _arg12
      /// for every later step.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public string _arg11;

      /// <summary>
      /// This step takes the fewest values of the chain, ten in all. Each later constructor has one
      /// more parameter than the one before, ending with sixteen in SearchResultsBuilder.
      /// </summary>
      internal ExchangeCodeParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<JToken> _arg9, string _arg10, string _arg11)
      {
          // The fields are assigned once and never changed afterwards. An instance therefore
          // yields the same parser each time Invoke is called with the same string.
          this.@this = @this;
          this.OnTap = OnTap;
          this.this0 = this0;
          this._arg3 = _arg3;
          this._arg4 = _arg4;
          this._arg5 = _arg5;
          this._arg8 = _arg8;
          this._arg9 = _arg9;
          this._arg10 = _arg10;
          this._arg11 = _arg11;
      }

      /// <summary>
      /// Entry point of the per-hit chain. The order of Binds here fixes the order the fields are
      /// read: exchange code, decimals, price, name, keyword, matched keywords.
      /// </summary>
      public override JsonParser<SymbolSearchCellVM[]> Invoke(string _arg12)
      {
        // JsecCode also has no fallback, so a hit without it fails as a whole. The field keeps the
        // spelling "JsecCode", unlike "JSecCodeName" further on; JSON keys are case-sensitive.
        return JsonParseUtil.jparser.Bind<string, SymbolSearchCellVM[]>(JsonParseUtil.atAs<string>("JsecCode", new ExchangeCodeConverter()), new DecimalsParser(this.@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, _arg11, _arg12));
      }
    }
  }
}
