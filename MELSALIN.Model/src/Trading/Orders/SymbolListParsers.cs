/*
 * Provides the F# function objects that the symbol-list view models pass to JsonParseUtil parsers,
 * F# sequence functions and UI dispatch. On the JSON side, field readers turn tokens into strings
 * with one shared null-tolerant, culture-invariant conversion. Chained jparser.Bind steps build a
 * (SecT, code, exchange) tuple, and stored Symbol JSON is merged onto existing SymbolListItem
 * values by Ticket. On the view-model side, classes post ViewMessage values, activate, select or
 * reload child containers, apply user changes on the main thread, and register items into sheets.
 * Classes whose owner is a public field set without a constructor rely on the caller to assign it
 * before Invoke runs.
 */
namespace  Trading.Orders {
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;

using MELSALIN.Model;
using static MELSALIN.Model.SymbolList;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.JsonParseUtil;

internal static partial class SymbolListParsers
  {
  /// <summary>
  /// Built once, during type initialization. It reads the Symbol field as a string through
  /// StringValueConverter and binds that string to ExchangeTicketBinder, which produces the Ticket
  /// that the whole parser yields.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly JsonParser<Ticket> SymbolTicketParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Ticket>(MELSALIN.Model.JsonParseUtil
                                                                                       .atAs<string>("Symbol",
                                                                                                     (FSharpFunc<JToken,
                                                                                                                 string>
                                                                                                        ) new MELSALIN.Model.SymbolListUtil.StringValueConverter()),
           new MELSALIN.Model.SymbolListUtil.ExchangeTicketBinder());
  /// <summary>
  /// Static and mutable, so one counter starting at zero is shared by every user of this class.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static int TicketCount;
  [Serializable, CompilerGenerated]
  internal sealed class SecTConverter : FSharpFunc<JToken, SecT>
    {
    [DebuggerNonUserCode]
    internal SecTConverter()
      {
      }
    /// <summary>
    /// Uses Newtonsoft's explicit JToken-to-int conversion and then casts the result. A token
    /// holding 3 becomes (SecT)3, while a token that cannot convert to int throws from the
    /// conversion.
    /// </summary>
    public override SecT Invoke(JToken x) { return (SecT) (int) x; }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolValueToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal SymbolValueToString()
      {
      }
    /// <summary>
    /// Shared pattern for every JToken-to-string reader in this class. A null reference gives an
    /// empty string, formattable tokens are written with the invariant culture, and anything else
    /// falls back to ToString().
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        // JValue implements IFormattable, so scalar tokens take this branch. A JSON string gives
        // its text without quotes, a JSON null gives an empty string, and 1.5 stays "1.5" even
        // under a comma-decimal culture.
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        // JObject and JArray tokens are not IFormattable and come back as their JSON text.
        object obj1 = obj2;
        return obj1.ToString();
        }
      // Lets a null token become an empty string instead of throwing.
      return "";
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolCodeValueToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal SymbolCodeValueToString()
      {
      }
    /// <summary>
    /// Same conversion as SymbolValueToString; SymbolCodeBinder uses it for the SymbolCode field.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ExchangeNameValueToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal ExchangeNameValueToString()
      {
      }
    /// <summary>
    /// Same conversion as SymbolValueToString; ExchangeNameBinder uses it for the ExchangeName
    /// field.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  /// <summary>
  /// Last link of the SecTToTupleParser chain. It holds the SecT value and the SymbolCode result
  /// gathered by the earlier steps.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SecTTupleBinder : FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SecT _arg1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string _arg3;
    [DebuggerNonUserCode]
    internal SecTTupleBinder(SecT _arg1, string _arg3)
      {
      this._arg1 = _arg1;
      this._arg3 = _arg3;
      }
    /// <summary>
    /// Returns a parser that reads nothing more and yields (SecT, SymbolCode result, ExchangeName).
    /// For example, with secT s, code "C1" and exchange "E1" it yields (s, "C1", "E1").
    /// </summary>
    public override JsonParser<Tuple<SecT, string, string>> Invoke(string _arg4)
      {
      return MELSALIN.Model.JsonParseUtil.jparser.Return(new Tuple<SecT, string, string>(_arg1, _arg3, _arg4));
      }
    }
  /// <summary>
  /// Third step of the chain. _arg1 carries SecT forward so the last step can put it into the
  /// tuple.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class ExchangeNameBinder : FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SecT _arg1;
    [DebuggerNonUserCode]
    internal ExchangeNameBinder(SecT _arg1) { this._arg1 = _arg1; }
    public override JsonParser<Tuple<SecT, string, string>> Invoke
      (string _arg3)
      {
      // _arg3 is the SymbolCode result from SymbolCodeBinder. It is passed on with SecT while
      // ExchangeName is read.
      return MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<string>("ExchangeName",
               (FSharpFunc<JToken, string>) new ExchangeNameValueToString()),
        (FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>)
        new SecTTupleBinder(_arg1, _arg3));
      }
    }
  /// <summary>
  /// Second step of the chain. It receives the Symbol string read by SecTToTupleParser.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SymbolCodeBinder : FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SecT _arg1;
    [DebuggerNonUserCode]
    internal SymbolCodeBinder(SecT _arg1) { this._arg1 = _arg1; }
    public override JsonParser<Tuple<SecT, string, string>> Invoke
      (string _arg2)
      {
      JsonParserBuilder jparser = MELSALIN.Model.JsonParseUtil.jparser;
      JsonParser<string> arg00 = MELSALIN.Model.JsonParseUtil.atAs<string>("SymbolCode",
                                   (FSharpFunc<JToken, string>) new SymbolCodeValueToString());
      // Passes the SymbolCode parser and the Symbol string _arg2 through JsonParseUtil's <|>
      // operator. Whatever that combined parser yields becomes the code handed to
      // ExchangeNameBinder.
      return jparser.Bind(
        FSharpFunc<JsonParser<string>, string>.InvokeFast(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), arg00, _arg2),
        (FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>) new ExchangeNameBinder(_arg1));
      }
    }
  /// <summary>
  /// Entry point of the chain: SecT, then Symbol, SymbolCode and ExchangeName. Each step captures
  /// the earlier results in constructor fields because every Bind continuation receives only the
  /// latest value.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SecTToTupleParser : FSharpFunc<SecT, JsonParser<Tuple<SecT, string, string>>>
    {
    [DebuggerNonUserCode]
    internal SecTToTupleParser()
      {
      }
    public override JsonParser<Tuple<SecT, string, string>> Invoke
      (SecT _arg1)
      {
      return MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<string>("Symbol",
               (FSharpFunc<JToken, string>) new SymbolValueToString()),
        (FSharpFunc<string, JsonParser<Tuple<SecT, string, string>>>)
        new SymbolCodeBinder(_arg1));
      }
    }
  /// <summary>
  /// Used as a final Bind continuation. It wraps an already-parsed Ticket array in a parser that
  /// yields the array unchanged.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class TicketArrayReturn : FSharpFunc<Ticket[], JsonParser<Ticket[]>>
    {
    [DebuggerNonUserCode]
    internal TicketArrayReturn()
      {
      }
    public override JsonParser<Ticket[]> Invoke(Ticket[] _arg5)
      {
      return MELSALIN.Model.JsonParseUtil.jparser.Return(_arg5);
      }
    }
  /// <summary>
  /// Captures the sheet view model so a plain ViewMessage callback can post with the right sender.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SheetVMMessagePoster : FSharpFunc<ViewMessage, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM sender;
    [DebuggerNonUserCode]
    internal SheetVMMessagePoster(SymbolListSheetVM sender) { this.sender = sender; }
    /// <summary>
    /// Returns null because that is the runtime value of F# unit; the same applies to every
    /// Unit-returning Invoke here.
    /// </summary>
    public override Unit Invoke(ViewMessage vMsg)
      {
      GlobalDef.postVMsg(this.sender, vMsg);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetArrConverter : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    /// <summary>
    /// Splits a (key, object) pair and forwards both to the sheet view model's arrConv, with the
    /// JObject passed as a JToken.
    /// </summary>
    public override IEnumerable<Tuple<string, string>> Invoke(Tuple<string, JObject> tupledArg)
      {
      string str = tupledArg.Item1;
      JObject obj = tupledArg.Item2;
      JToken arg00 = (JToken) obj;
      return this.@this.arrConv<string>(str, arg00);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolRestLookup : FSharpFunc<JToken, IEnumerable<Tuple<string, string>>>
    {
    [DebuggerNonUserCode]
    internal SymbolRestLookup()
      {
      }
    /// <summary>
    /// Flattens only the token's Symbol property. An absent Symbol is passed on as null, while a
    /// Symbol that is not a JSON object fails the JObject cast with InvalidCastException.
    /// </summary>
    public override IEnumerable<Tuple<string, string>> Invoke(JToken x)
      {
      return MELSALIN.Model.RestUtil.FlattenJson(false, "", (JObject) x["Symbol"]);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class TokenValueToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal TokenValueToString()
      {
      }
    /// <summary>
    /// Same null-tolerant, invariant-culture conversion as SymbolValueToString.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  /// <summary>
  /// Turns one JSON record into a Ticket key plus its flattened pairs and raw Symbol token. This is
  /// the shape of the map that TicketKvLookup searches.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class TicketSymbolSplitter : FSharpFunc<JToken, Tuple<Ticket, Tuple<IEnumerable<Tuple<string, string>>,
                                                                                JToken>>>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    public override
      Tuple<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>> Invoke(JToken x)
      {
      // Reads the same Symbol token twice. The JToken copy is kept in the result, and the JObject
      // cast requires Symbol to be an object.
      JToken tskey = x["Symbol"];
      JObject otherKT = (JObject) x["Symbol"];
      IEnumerable<Tuple<string, string>> first = MELSALIN.Model.RestUtil.FlattenJson(false, "", otherKT);
      IEnumerable<Tuple<string, string>> firstOrd;
      JToken arg00 = otherKT;
      // Pairs from FlattenJson come first, then the pairs from arrConv with an empty key.
      // Seq.append is lazy, so neither part is enumerated until the result is.
      firstOrd = Microsoft.FSharp.Collections.SeqModule.Append(first, this.@this.arrConv<string>("", arg00));
      // The Ticket key comes from running SymbolListUtil.ticketParser over the Symbol token
      // itself, not over the whole record.
      return new Tuple<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>>
               (MELSALIN.Model.JsonParseUtil.parse(MELSALIN.Model.SymbolListUtil.ticketParser, tskey),
               new Tuple<IEnumerable<Tuple<string, string>>, JToken>(firstOrd, tskey));
      }
    }
  /// <summary>
  /// Returns its argument unchanged, so None, which is null at runtime, stays null.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class OptionIdentity : FSharpFunc<FSharpOption<Tuple<IEnumerable<Tuple<string, string>>,
                                                        SymbolListItem>>,
    FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>>
    {
    [DebuggerNonUserCode]
    internal OptionIdentity()
      {
      }
    public override FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>> Invoke
      (FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>> x)
      {
      // No copy is made; the same option instance is returned.
      return x;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolCodeFieldToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal SymbolCodeFieldToString()
      {
      }
    /// <summary>
    /// Same conversion as SymbolValueToString; TicketKvLookup uses it for SymbolCode.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolNameValueToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal SymbolNameValueToString()
      {
      }
    /// <summary>
    /// Same conversion as SymbolValueToString; TicketKvLookup uses it for SymbolNameS.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ExchangeFieldToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal ExchangeFieldToString()
      {
      }
    /// <summary>
    /// Same conversion as SymbolValueToString; TicketKvLookup uses it for ExchangeName.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  /// <summary>
  /// Enriches an existing SymbolListItem with data stored under its Ticket. Items whose Ticket is
  /// not in the map give None.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class TicketKvLookup : FSharpFunc<SymbolListItem,
                                FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>>
    {
    /// <summary>
    /// Maps each Ticket to its flattened pairs and Symbol JSON, the same tuple shape
    /// TicketSymbolSplitter produces.
    /// </summary>
    public FSharpMap<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>> ticketToKvJtMap;
    [DebuggerNonUserCode]
    internal TicketKvLookup(FSharpMap<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>> ticketToKvJtMap)
      {
      this.ticketToKvJtMap = ticketToKvJtMap;
      }
    public override
      FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>> Invoke(SymbolListItem sItem)
      {
      // FSharpMap.TryFind gives null for a missing key, which the null check below treats as not
      // found.
      FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, JToken>> op = this.ticketToKvJtMap.TryFind(
                                                                                         sItem.Ticket);
      if (op != null)
        {
        FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, JToken>> otherKT = op;
        JToken arg01 = otherKT.Value.Item2;
        IEnumerable<Tuple<string, string>> arg00 = otherKT.Value.Item1;
        // Puts a SeqNum pair before the stored pairs. An item with Index 4 gives ("SeqNum","4")
        // followed by every stored pair.
        Tuple<string, string> arg10 = Tuple.Create("SeqNum", sItem.Index.ToString());
        IEnumerable<Tuple<string, string>> firstOrd = Microsoft.FSharp.Collections.SeqModule.Append
                                                              (Microsoft.FSharp.Core.Operators
                                                                        .CreateSequence
                                                                 (FSharpList<Tuple<string, string>>.Cons(arg10,
                                                                                                         FSharpList<Tuple<string, string>>.Empty)), arg00);
        // The first constructor argument is passed as the literal 0 and is not taken from sItem.
        int arg20 = 0;
        int arg30 = sItem.Index;
        SecT arg40 = sItem.SecT;
        string arg60 = sItem.Symbol;
        // SymbolCode, SymbolNameS and ExchangeName come from the stored Symbol JSON. Each is read
        // through atAs and combined with an empty string by JsonParseUtil's <|> operator. Index,
        // SecT, Symbol, Exchange and Memo are copied from sItem.
        string arg70 = MELSALIN.Model.JsonParseUtil.parse(
                         FSharpFunc<JsonParser<string>, string>.InvokeFast(
                           MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(),
                           MELSALIN.Model.JsonParseUtil.atAs<string>("SymbolCode",
                           (FSharpFunc<JToken, string>) new SymbolCodeFieldToString()), ""), arg01);
        string arg80 = MELSALIN.Model.JsonParseUtil.parse(
                         FSharpFunc<JsonParser<string>, string>.InvokeFast(
                           MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(),
                           MELSALIN.Model.JsonParseUtil.atAs<string>("SymbolNameS",
                           (FSharpFunc<JToken, string>) new SymbolNameValueToString()), ""), arg01);
        string arg90 = sItem.Exchange;
        SymbolListItem snw = new SymbolListItem(arg20,
          arg30,
          arg40,
          arg60,
          arg70,
          arg80,
          arg90,
          MELSALIN.Model.JsonParseUtil.parse(
            FSharpFunc<JsonParser<string>, string>.InvokeFast(
              MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(),
              MELSALIN.Model.JsonParseUtil.atAs<string>("ExchangeName",
              (FSharpFunc<JToken, string>) new ExchangeFieldToString()), ""), arg01),
          sItem.Memo);
        // Returns both the pair sequence and the rebuilt item so callers can pick either one with
        // KvSeqSelector or ItemSelector.
        return FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>.Some
                 (new Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>(firstOrd, snw));
        }
      // A missing Ticket gives None rather than throwing.
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class KvSeqSelector : FSharpFunc<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>,
    IEnumerable<Tuple<string, string>>>
    {
    [DebuggerNonUserCode]
    internal KvSeqSelector()
      {
      }
    public override IEnumerable<Tuple<string, string>> Invoke(
      Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem> tupledArg)
      {
      // Takes the key/value pairs from a TicketKvLookup result.
      return tupledArg.Item1;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ItemSelector : FSharpFunc<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>,
    SymbolListItem>
    {
    [DebuggerNonUserCode]
    internal ItemSelector()
      {
      }
    public override SymbolListItem Invoke(
      Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem> tupledArg)
      {
      // Takes the rebuilt SymbolListItem from a TicketKvLookup result.
      return tupledArg.Item2;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class TokenTextToString : FSharpFunc<JToken, string>
    {
    [DebuggerNonUserCode]
    internal TokenTextToString()
      {
      }
    /// <summary>
    /// Same null-tolerant, invariant-culture conversion as SymbolValueToString.
    /// </summary>
    public override string Invoke(JToken value)
      {
      object obj2 = value;
      if (obj2 != null)
        {
        IFormattable o = obj2 as IFormattable;
        IFormattable formattable;
        if (o != null)
          {
          formattable = o;
          return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
        object obj1 = obj2;
        return obj1.ToString();
        }
      return "";
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetJsonConverter : FSharpFunc<JToken, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    public SymbolListSheet sheet;
    /// <summary>
    /// Forwards the token together with the captured sheet to convpF2. Both fields must be set
    /// before use.
    /// </summary>
    public override Unit Invoke(JToken jt)
      {
      this.@this.convpF2(jt, this.sheet);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ConvFInvoker : FSharpFunc<JToken, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    /// <summary>
    /// Forwards the token to the owner's convF, ignoring any result.
    /// </summary>
    public override Unit Invoke(JToken jt)
      {
      this.@this.convF(jt);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class TicketLabelBuilder : FSharpFunc<Unit, string>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    /// <summary>
    /// Reads _quoteTickets at call time, removes duplicates keeping first-occurrence order, and
    /// joins them with commas. [A, B, A] gives "Ticket=A,B", and an empty list gives "Ticket=".
    /// </summary>
    public override string Invoke(Unit unitVar0)
      {
      return "Ticket=" + string.Join<Ticket>(",", Microsoft.FSharp.Collections.SeqModule.Distinct(this.@this._quoteTickets));
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ConvpFInvoker : FSharpFunc<JToken, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetVM @this;
    /// <summary>
    /// Forwards the token to the owner's convpF.
    /// </summary>
    public override Unit Invoke(JToken jt)
      {
      this.@this.convpF(jt);
      return null;
      }
    }
  /// <summary>
  /// Same sender-capturing poster as SheetVMMessagePoster, for the selector view model.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SelectorMessagePoster : FSharpFunc<ViewMessage, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetSelectorVM sender;
    [DebuggerNonUserCode]
    internal SelectorMessagePoster(SymbolListSheetSelectorVM sender) { this.sender = sender; }
    public override Unit Invoke(ViewMessage vMsg)
      {
      GlobalDef.postVMsg(this.sender, vMsg);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetKvMaker : FSharpFunc<SymbolListSheet, KVOwner>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetSelectorVM @this;
    /// <summary>
    /// Delegates the KVOwner construction for one sheet to the selector's makeKV.
    /// </summary>
    public override KVOwner Invoke(SymbolListSheet item) { return this.@this.makeKV(item); }
    }
  [Serializable, CompilerGenerated]
  internal sealed class CloseOverwrapHandler : FSharpFunc<object, Unit>
    {
    public SymbolListSheetSelectorVM @this;
    /// <summary>
    /// Ignores its argument and posts VMCloseOverwrapFromContent through the selector's own
    /// postVMsg, returning that call's result.
    /// </summary>
    public override Unit Invoke(object _arg1)
      {
      return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
      }
    }
  /// <summary>
  /// Same sender-capturing poster as SheetVMMessagePoster, for the list view model.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class ListMessagePoster : FSharpFunc<ViewMessage, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM sender;
    [DebuggerNonUserCode]
    internal ListMessagePoster(SymbolListSheetListVM sender) { this.sender = sender; }
    public override Unit Invoke(ViewMessage vMsg)
      {
      GlobalDef.postVMsg(this.sender, vMsg);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed partial class CanUseUpdater : FSharpFunc<Unit, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    public FSharpFunc<bool, Unit> setCanUse;
    public User user;

    internal CanUseUpdater(SymbolListSheetListVM @this, FSharpFunc<bool, Unit> setCanUse, User user)
    {
        this.@this = @this;
        this.setCanUse = setCanUse;
        this.user = user;
    }
    /// <summary>
    /// Runs on the main thread after UserCanUseHandler queues it. OpenUser gives setCanUse(false)
    /// and hides the menu. An AccUser gives true and true, and any other user gives true and false.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
      {
      FSharpFunc<bool, Unit> op = setCanUse;
      User otherKT = User.OpenUser;
      // Compares with F# generic structural equality rather than reference equality, so any value
      // equal to OpenUser counts as OpenUser.
      op.Invoke(!user.Equals(otherKT, LanguagePrimitives.GenericEqualityComparer));
      // Becomes true only when the user is the AccUser case; every other case clears it.
      this.@this._canSelectorMenuSub.Value = user is User.AccUser;
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class UserCanUseHandler : FSharpFunc<User, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    public FSharpFunc<bool, Unit> setCanUse;
    public override Unit Invoke(User user)
      {
      // Captures this call's user in a new CanUseUpdater, so each notification applies its own
      // value. The update is handed to beginInvokeOnMainThread instead of running on the calling
      // thread.
      GlobalDef.beginInvokeOnMainThread(new SymbolListParsers.CanUseUpdater(this.@this, this.setCanUse, user));
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class RebuildSheetVMs : FSharpFunc<Unit, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    /// <summary>
    /// Calls buildSheetVMs with true; ReloadSheetVMs makes the same call with false.
    /// </summary>
    public override Unit Invoke(Unit _arg3)
      {
      this.@this.buildSheetVMs(true);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ActivateVM : FSharpFunc<ViewContainerVM, Unit>
    {
    [DebuggerNonUserCode]
    internal ActivateVM()
      {
      }
    /// <summary>
    /// Adapts OnActivate to a function so it can be applied to each container in a sequence.
    /// </summary>
    public override Unit Invoke(ViewContainerVM vm)
      {
      vm.OnActivate();
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class DeactivateVM : FSharpFunc<ViewContainerVM, Unit>
    {
    [DebuggerNonUserCode]
    internal DeactivateVM()
      {
      }
    /// <summary>
    /// Counterpart of ActivateVM that calls OnDeactivate.
    /// </summary>
    public override Unit Invoke(ViewContainerVM vm)
      {
      vm.OnDeactivate();
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SelectVMHandler : FSharpFunc<string, Unit>
    {
    public SymbolListSheetListVM @this;
    /// <summary>
    /// Forwards the key to the owner's selectVM.
    /// </summary>
    public override Unit Invoke(string vmKey)
      {
      this.@this.selectVM(vmKey);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ReloadSheetVMs : FSharpFunc<Unit, Unit>
    {
    public SymbolListSheetListVM @this;
    public override Unit Invoke(Unit _arg4)
      {
      // Calls buildSheetVMs with false, unlike RebuildSheetVMs.
      this.@this.buildSheetVMs(false);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ReloadSheetVM : FSharpFunc<ViewContainerVM, Unit>
    {
    [DebuggerNonUserCode]
    internal ReloadSheetVM()
      {
      }
    /// <summary>
    /// The container's current child must be a SymbolListSheetVM; any other type fails the unbox
    /// before Reload runs.
    /// </summary>
    public override Unit Invoke(ViewContainerVM x)
      {
      ((SymbolListSheetVM)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<SymbolListSheetVM>(x.CurrentVM())).Reload
        ();
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetVMFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    public SymbolListSheet sht;
    /// <summary>
    /// Ignores the optional JToken and builds a fresh sheet view model from the captured sheet's
    /// number and name plus the owner's onTapF.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<JToken> _arg2)
      {
      return new SymbolListSheetVM(this.sht.no, this.sht.name, this.@this.onTapF);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetLockedSelector : FSharpFunc<SymbolListSheet, bool>
    {
    [DebuggerNonUserCode]
    internal SheetLockedSelector()
      {
      }
    /// <summary>
    /// Returns the sheet's lastSelected flag.
    /// </summary>
    public override bool Invoke(SymbolListSheet sht)
      {
      return sht.lastSelected;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetVMInfoMaker : FSharpFunc<SymbolListSheet, VMInfo>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    /// <summary>
    /// Delegates to the owner's makeSheetVM for each sheet.
    /// </summary>
    public override VMInfo Invoke(SymbolListSheet sht) { return this.@this.makeSheetVM(sht); }
    }
  [Serializable, CompilerGenerated]
  internal sealed class VMChangedSubscriber : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ViewContainerVM eventTarget;
    [DebuggerNonUserCode]
    internal VMChangedSubscriber(ViewContainerVM eventTarget) { this.eventTarget = eventTarget; }
    /// <summary>
    /// Adds the handler to OnVMChanged. Removing it later requires this same delegate instance.
    /// </summary>
    public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
      this.eventTarget.OnVMChanged += eventDelegate;
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class VMChangedUnsubscriber : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ViewContainerVM eventTarget;
    [DebuggerNonUserCode]
    internal VMChangedUnsubscriber(ViewContainerVM eventTarget) { this.eventTarget = eventTarget; }
    /// <summary>
    /// Removal matches by delegate equality, and VMChangedHandlerFactory wraps each callback in a
    /// new holder. A handler rebuilt from the same callback therefore does not equal the one that
    /// was added, and removing it leaves the original subscribed.
    /// </summary>
    public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
      this.eventTarget.OnVMChanged -= eventDelegate;
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName,
   CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class VMChangedDelegateHolder
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback;
    public VMChangedDelegateHolder(FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
      this.callback = callback;
      }
    internal void Invoke(object delegateArg0, ViewModelBase delegateArg1)
      {
      // Applies both arguments in one InvokeFast call rather than invoking the partial application
      // step by step.
      FSharpFunc<object, ViewModelBase>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class VMChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>>,
    FSharpHandler<ViewModelBase>>
    {
    [DebuggerNonUserCode]
    internal VMChangedHandlerFactory()
      {
      }
    public override FSharpHandler<ViewModelBase> Invoke(
      FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
      // Each call makes a new holder, so two handlers built from the same callback are separate
      // delegates.
      return new FSharpHandler<ViewModelBase>(new SymbolListParsers.VMChangedDelegateHolder(callback).Invoke);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetSelectionChanged : FSharpFunc<ViewModelBase, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListSheetListVM @this;
    /// <summary>
    /// The new child must be a SymbolListSheetVM or the unbox fails. Its Index is stored first
    /// because updateSheetName and UpdateLastSheetIndex both read _selectedShtIndex afterwards.
    /// </summary>
    public override Unit Invoke(ViewModelBase x)
      {
      SymbolListSheetVM symbolListSheetVM = (SymbolListSheetVM)
                                            LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<SymbolListSheetVM>(x);
      this.@this._selectedShtIndex = symbolListSheetVM.Index;
      this.@this.updateSheetName();
      this.@this._slMgr.UpdateLastSheetIndex(this.@this._selectedShtIndex);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class ActivateContainerVM : FSharpFunc<ViewContainerVM, Unit>
    {
    [DebuggerNonUserCode]
    internal ActivateContainerVM()
      {
      }
    /// <summary>
    /// Same OnActivate adapter as ActivateVM.
    /// </summary>
    public override Unit Invoke(ViewContainerVM vm)
      {
      vm.OnActivate();
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SelectVMByKey : FSharpFunc<ViewContainerVM, Unit>
    {
    public string vmKey;
    [DebuggerNonUserCode]
    internal SelectVMByKey(string vmKey) { this.vmKey = vmKey; }
    /// <summary>
    /// Asks each container to select the child registered under the captured key.
    /// </summary>
    public override Unit Invoke(ViewContainerVM x)
      {
      x.ToSelectVM(this.vmKey);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class RegisterMessagePoster : FSharpFunc<ViewMessage, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListRegisterViewModel sender;
    [DebuggerNonUserCode]
    internal RegisterMessagePoster(SymbolListRegisterViewModel sender) { this.sender = sender; }
    /// <summary>
    /// Same sender-capturing poster as SheetVMMessagePoster, for the register view model.
    /// </summary>
    public override Unit Invoke(ViewMessage vMsg)
      {
      GlobalDef.postVMsg(this.sender, vMsg);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetFitsChecker : FSharpFunc<SymbolListSheet, bool>
    {
    public SymbolListRegisterViewModel @this;
    public override bool Invoke(SymbolListSheet x)
      {
      // A sheet fits when its registered count plus the pending items is at most maxCount. With 7
      // registered, 3 pending and a max of 10, 10 ≤ 10 passes; with 8 registered the total of 11
      // fails. Seq.length re-enumerates symbolList on every call.
      return x.registeredCount + Microsoft.FSharp.Collections.SeqModule.Length(this.@this.symbolList) <= x.maxCount;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class KvOwnerAdder : FSharpFunc<KVOwner, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ObservableCollection<KVOwner> objectArg;
    [DebuggerNonUserCode]
    internal KvOwnerAdder(ObservableCollection<KVOwner> objectArg) { this.objectArg = objectArg; }
    public override Unit Invoke(KVOwner arg00)
      {
      ((Collection<KVOwner>)this.objectArg).Add(arg00);
      return null;
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SymbolListItemFactory : FSharpFunc<Tuple<string, string, string, string, string, string>,
    SymbolListItem>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Index;
    [DebuggerNonUserCode]
    internal SymbolListItemFactory(int Index) { this.Index = Index; }
    /// <summary>
    /// The tuple order is (SecT text, NameJ, Symbol, Code, Name, Exchange). Only the first element
    /// is converted, through sToSecT; the rest are passed through as they are.
    /// </summary>
    public override SymbolListItem Invoke(Tuple<string, string, string, string, string, string> tupledArg)
      {
      string sSecTRaw = tupledArg.Item1;
      string sNameJ = tupledArg.Item2;
      string sSymbol = tupledArg.Item3;
      string sCode = tupledArg.Item4;
      string sName = tupledArg.Item5;
      string sExchange = tupledArg.Item6;
      // Index is captured once, so every item built by one factory gets the same value;
      // SheetItemsRefresher supplies the sheet number.
      return new SymbolListItem(this.Index, ModelCommonUtil.sToSecT(sSecTRaw), sNameJ, sSymbol, sCode, sName,
               sExchange);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed partial class PopupCloseAction : FSharpFunc<Unit, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListRegisterViewModel @this;

    internal PopupCloseAction(SymbolListRegisterViewModel @this)
    {
        this.@this = @this;
    }
    /// <summary>
    /// Reads closeWithOwner at invoke time, not at construction. True posts VMCloseAllPopup(null),
    /// and false posts VMClosePopup.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
      {
      FSharpFunc<ViewMessage, Unit> op = this.@this.postVMsg;
      ViewMessage otherKT;
      if (this.@this.closeWithOwner)
        otherKT = ViewMessage.NewVMCloseAllPopup(null);
      else
        otherKT = ViewMessage.VMClosePopup;
      return op.Invoke(otherKT);
      }
    }
  [Serializable, CompilerGenerated]
  internal sealed class SheetItemsRefresher : FSharpFunc<object, Unit>
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListRegisterViewModel @this;
    public SymbolListSheet item;
    /// <summary>
    /// Ignores its argument. It builds one SymbolListItem per symbolList tuple, all tagged with the
    /// sheet number, and passes them to UpdateSheetPartial with a PopupCloseAction as the callback.
    /// </summary>
    public override Unit Invoke(object x)
      {
      int arg20 = this.item.no;
      string arg30 = this.item.name;
      IEnumerable<SymbolListItem> source = Microsoft.FSharp.Collections.SeqModule.Map
                                             ((FSharpFunc<Tuple<string, string, string, string, string, string>,
                                                SymbolListItem>)
                                              new SymbolListParsers.SymbolListItemFactory(arg20), this.@this.symbolList);
      // Seq.toList forces the lazy map here, so symbolList is read and converted before
      // UpdateSheetPartial is called.
      FSharpList<SymbolListItem> lst = Microsoft.FSharp.Collections.SeqModule.ToList(source);
      SymbolListRegisterViewModel self = this.@this;
      FSharpFunc<Unit, Unit> callback = new SymbolListParsers.PopupCloseAction(self);
      this.@this._slMgr.UpdateSheetPartial(arg20, arg30, lst, callback);
      return null;
      }
    }
  /// <summary>
  /// Generic version of the makeKV adapter that accepts any SymbolListSheet subtype as its
  /// argument.
  /// </summary>
  [Serializable, CompilerGenerated]
  internal sealed class SheetKvMakerGeneric<a> : FSharpFunc<a, KVOwner> where a : SymbolListSheet
    {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SymbolListRegisterViewModel @this;
    public override KVOwner Invoke(a arg00) { return this.@this.makeKV(arg00); }
    }
  }
}
