/*
 * Reads one symbol-search entry field by field and builds a KantanSymbolSearchCellVM, paired with
 * the bool from the delay parser. Each binder is a function object. It receives the value the
 * previous step read, reads the next field with atAs, and passes everything gathered so far to a
 * new instance of the following binder through jparser.Bind. Every class is named after the field
 * its Invoke reads, not the value it receives; for example, JsecCodeBinder receives the
 * SecurityType value. The owning KantanSearchResultVM travels unchanged through every step and is
 * only read at the very end.
 */
using BaseDef = MELSALIN.Model.BaseDef;
namespace Trading.Orders
{
  using System;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
  using PrintfModule = Microsoft.FSharp.Core.PrintfModule;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using MELSALIN.Model;
  using static MELSALIN.Model.JsonParseUtil;
  internal static partial class SymbolSearchParsers
  {
      internal sealed partial class JTokenInvariantStringConverter : FSharpFunc<JToken,string>
      {
          /// <summary>
          /// Turns a token into text with the invariant culture so numeric values keep a "."
          /// decimal separator whatever the device locale, for example 1.5 stays "1.5" rather than
          /// "1,5". A null token gives an empty string, never null.
          /// </summary>
          public override string Invoke(JToken value)
          {
              // The token is cast to object before the null test, so the test is a plain reference
              // comparison whatever operators JToken declares.
              var token = (object)value;
              if (token != null) 
              {
                  // In Newtonsoft.Json, JValue implements IFormattable, so primitive values take
                  // the culture-aware branch below. Objects and arrays do not, and they reach the
                  // ToString fallback.
                  var formattable = token as IFormattable; IFormattable formattableValue;
                  if (formattable != null) 
                  {
                      // Only the IFormattable path gets the invariant culture; other tokens fall
                      // back to their own ToString output.
                      formattableValue = formattable; 
                      // A null format string asks for the value's general format, so only the
                      // culture changes the output, not its shape.
                      return formattableValue.ToString((String)null,(IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                  }
                  // For a JObject or JArray this gives the token's JSON text rather than a single
                  // value.
                  return token.ToString();
              }
              // Returning "" rather than null means the Color field, which uses this converter,
              // always gets a non-null string when the token is absent.
              return "";
          }
      }
      /// <summary>
      /// Used for the RelateDegree field; Color uses JTokenInvariantStringConverter instead. The
      /// two Invoke bodies below are identical, so both fields get the same text for the same
      /// token.
      /// </summary>
      [Serializable]
      internal sealed class JTokenStringConverter : FSharpFunc<JToken,string>
      {
          /// <summary>
          /// The converter holds no fields, so creating a new one each time a RelateDegree parser
          /// is built does not change any result.
          /// </summary>
          [System.Diagnostics.DebuggerNonUserCode]
          internal JTokenStringConverter()  { }
          /// <summary>
          /// Same conversion rules as JTokenInvariantStringConverter: invariant culture for
          /// formattable tokens, plain ToString otherwise, and an empty string for null.
          /// </summary>
          public override string Invoke(JToken value)
          {
              // The same reference null check as in JTokenInvariantStringConverter; a missing
              // token ends in the empty string below.
              var token = (object)value;
              if (token != null) 
              {
                  // Only tokens implementing IFormattable get the invariant-culture formatting on
                  // the next branch.
                  var formattable = token as IFormattable; IFormattable formattableValue;
                  if (formattable != null) 
                  {
                      formattableValue = formattable; 
                      return formattableValue.ToString((String)null,(IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                  }
                  // The non-formattable fallback, for objects and arrays; its result depends on
                  // Newtonsoft's own ToString output.
                  return token.ToString();
              }
              return "";
          }
      }
      /// <summary>
      /// Each binder in this file captures the values parsed so far as _argN fields and binds the
      /// next field's parser. The read order is SecurityType, JsecCode, HaitouRimawari,
      /// EzTradableValue, Type, Color, RelateDegree, then the delay flag. Adding a field means
      /// adding one capture field to every later binder.
      /// </summary>
      [Serializable]
      internal sealed class SymbolSearchCellBuilder : FSharpFunc<bool,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The owning search-result view model. Its only use in this class is reading resType
          /// when the finished cell is built, so a change to resType before that point shows up in
          /// the cell.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          /// <summary>
          /// _arg1 to _arg4 are strings read before this part of the chain. They are passed to the
          /// cell unchanged as its first four constructor arguments.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          /// <summary>
          /// Exchange code read before ExchangeSearchCombiner ran; it is the fifth cell argument.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          /// <summary>
          /// The string ExchangeSearchCombiner received as its Invoke argument; it is the sixth
          /// cell argument.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          /// <summary>
          /// The SecurityType value, read by ExchangeSearchCombiner and received by JsecCodeBinder.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          /// <summary>
          /// The JsecCode string, received by HaitouRimawariBinder.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;
          /// <summary>
          /// The HaitouRimawari string, received by EzTradableValueBinder. In the cell constructor
          /// call it comes after _arg10, not before.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg9;
          /// <summary>
          /// The EzTradableValue string, received by TypeBinder; it can be "" when that field was
          /// not read.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg10;
          /// <summary>
          /// The Type value, received by ColorBinder; it is 0 when the field was not read. In the
          /// cell constructor call it comes after _arg13.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public int _arg11;
          /// <summary>
          /// The Color string, received by RelateDegreeBinder; it can be "" through its fallback.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg12;
          /// <summary>
          /// The RelateDegree string, received by DelayedSymbolCellBinder; it can be "" through its
          /// fallback.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg13;

          /// <summary>
          /// The parameters follow the read order, but Invoke passes them to
          /// KantanSymbolSearchCellVM in a different order: _arg1 to _arg8, then _arg10, _arg9,
          /// _arg13, _arg11, _arg12. For example, a Type of 3 read into _arg11 lands as the twelfth
          /// cell argument, after RelateDegree. Any reordering here must keep that mapping in step
          /// with the cell constructor.
          /// </summary>
          internal SymbolSearchCellBuilder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8, string _arg9, string _arg10, int _arg11, string _arg12, string _arg13)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
              this._arg9 = _arg9;
              this._arg10 = _arg10;
              this._arg11 = _arg11;
              this._arg12 = _arg12;
              this._arg13 = _arg13;
          }
          /// <summary>
          /// Last link of the parse chain. Every earlier field value arrives through the captured
          /// _argN fields, and the flag from the delay parser is passed through as the second tuple
          /// item.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(bool _arg14)
          {
              // Arguments are matched to the constructor by position only, so the order here
              // decides which field each value fills; keep it in step with the constructor's
              // parameter list when adding or moving fields. The literal true is always passed,
              // and resType is read from the owning view model when the parser runs, not when the
              // chain is built.
              return jparser.Return<Tuple<KantanSymbolSearchCellVM,bool>>(new Tuple<KantanSymbolSearchCellVM,bool>(new KantanSymbolSearchCellVM(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg10, _arg9, _arg13, _arg11, _arg12, true, this.@this.resType),_arg14));
          }
      }
      /// <summary>
      /// This binder holds the twelve values read before RelateDegree and adds RelateDegree when
      /// invoked. It then runs the delay parser and hands all thirteen values to
      /// SymbolSearchCellBuilder.
      /// </summary>
      [Serializable]
      internal sealed class DelayedSymbolCellBinder : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// Carried only so it can be passed on to SymbolSearchCellBuilder, which reads resType
          /// from it.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg9;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg10;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public int _arg11;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg12;

          /// <summary>
          /// This constructor stores its arguments without checks, so a null string or the ""
          /// fallback values pass straight through to the cell.
          /// </summary>
          internal DelayedSymbolCellBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8, string _arg9, string _arg10, int _arg11, string _arg12)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
              this._arg9 = _arg9;
              this._arg10 = _arg10;
              this._arg11 = _arg11;
              this._arg12 = _arg12;
          }
          /// <summary>
          /// Receives the RelateDegree string and adds it to the captured values before the delay
          /// step.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg13)
          {
              
              // The delay parser runs after all JSON fields have been read, so its bool is the
              // only value not taken from the entry itself.
              return jparser.Bind<bool,Tuple<KantanSymbolSearchCellVM,bool>>(ModelCommonUtil.asDelayParser,new SymbolSearchParsers.SymbolSearchCellBuilder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13));
          }
      }
      /// <summary>
      /// Receives the Color string as its Invoke argument and reads RelateDegree next. The class
      /// name refers to the field it reads, not the value it is given.
      /// </summary>
      [Serializable]
      internal sealed class RelateDegreeBinder : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, passed on unchanged to every later binder.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg9;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg10;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public int _arg11;

          /// <summary>
          /// The eleven stored values are everything read up to and including Type (_arg11); Color
          /// arrives later as the Invoke argument.
          /// </summary>
          internal RelateDegreeBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8, string _arg9, string _arg10, int _arg11)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
              this._arg9 = _arg9;
              this._arg10 = _arg10;
              this._arg11 = _arg11;
          }
          /// <summary>
          /// _arg12 is the Color text from ColorBinder's parser, or "" when its fallback was used.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg12)
          {
              // RelateDegree falls back to an empty string through the alternative operator, so a
              // missing or unparsable relevance value never fails the row.
              var parser = FSharpFunc<JsonParser<string>,string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(),atAs<string>("RelateDegree",new JTokenStringConverter()),"");
              
              // The RelateDegree result becomes _arg13 of DelayedSymbolCellBinder. The new binder
              // copies all twelve earlier values, so each entry allocates its own chain of binder
              // objects.
              return jparser.Bind<string,Tuple<KantanSymbolSearchCellVM,bool>>(parser, new SymbolSearchParsers.DelayedSymbolCellBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12));
          }
      }
      /// <summary>
      /// Receives the Type value as an int and reads Color next, with
      /// JTokenInvariantStringConverter turning the token into text.
      /// </summary>
      [Serializable]
      internal sealed class ColorBinder : FSharpFunc<int,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, carried forward unchanged.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg9;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg10;

          /// <summary>
          /// The stored values run up to EzTradableValue (_arg10); Type arrives as the Invoke
          /// argument.
          /// </summary>
          internal ColorBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8, string _arg9, string _arg10)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
              this._arg9 = _arg9;
              this._arg10 = _arg10;
          }
          /// <summary>
          /// _arg11 is the parsed Type, or 0 when TypeBinder's fallback was used.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(int _arg11)
          {
              // Color is optional too: any failure to read it yields an empty string instead of
              // aborting the cell parse.
              var parser = FSharpFunc<JsonParser<string>,string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(),atAs<string>("Color",new SymbolSearchParsers.JTokenInvariantStringConverter()),"");
              
              // The Color text becomes RelateDegreeBinder's Invoke argument, so the int Type is
              // stored as _arg11 alongside it.
              return jparser.Bind<string,Tuple<KantanSymbolSearchCellVM,bool>>(parser, new SymbolSearchParsers.RelateDegreeBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11));
          }
      }
      /// <summary>
      /// Receives the EzTradableValue string and reads Type next. Type is the only int field in
      /// this part of the chain.
      /// </summary>
      [Serializable]
      internal sealed class TypeBinder : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, carried forward unchanged.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg9;

          /// <summary>
          /// The stored values run up to HaitouRimawari (_arg9); EzTradableValue arrives as the
          /// Invoke argument.
          /// </summary>
          internal TypeBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8, string _arg9)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
              this._arg9 = _arg9;
          }
          /// <summary>
          /// _arg10 is the EzTradableValue text, or "" from EzTradableValueBinder's fallback.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg10)
          {
              // Type defaults to 0 when absent or unparsable, so downstream code must treat 0 as
              // "no type given" rather than a real category.
              var parser = FSharpFunc<JsonParser<int>,int>.InvokeFast<JsonParser<int>>(op_LessBarGreater<int>(),atAs<int>("Type",new SymbolSearchParsers.JTokenToIntConverter()),0);
              
              // The parser's int result is the argument ColorBinder.Invoke receives. The int type
              // parameter of Bind must match ColorBinder's FSharpFunc<int, ...> base.
              return jparser.Bind<int,Tuple<KantanSymbolSearchCellVM,bool>>(parser, new SymbolSearchParsers.ColorBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10));
          }
      }
      /// <summary>
      /// Receives the HaitouRimawari string and reads EzTradableValue next through the
      /// JTokenTextEleven converter.
      /// </summary>
      [Serializable]
      internal sealed class EzTradableValueBinder : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, carried forward unchanged.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg8;

          /// <summary>
          /// The stored values run up to JsecCode (_arg8); HaitouRimawari arrives as the Invoke
          /// argument.
          /// </summary>
          internal EzTradableValueBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7, string _arg8)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
              this._arg8 = _arg8;
          }
          /// <summary>
          /// _arg9 is the HaitouRimawari text produced by JTokenTextTen; that step has no fallback,
          /// so the value was read from the entry.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg9)
          {
              // EzTradableValue has an empty-string fallback, unlike the fields read before it in
              // the chain.
              var parser = FSharpFunc<JsonParser<string>,string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(),atAs<string>("EzTradableValue",new SymbolSearchParsers.JTokenTextEleven()),"");
              
              // TypeBinder receives the EzTradableValue string, so it stores nine earlier values
              // plus that argument as _arg10.
              return jparser.Bind<string,Tuple<KantanSymbolSearchCellVM,bool>>(parser, new SymbolSearchParsers.TypeBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9));
          }
      }
      /// <summary>
      /// Receives the JsecCode string and reads HaitouRimawari next through the JTokenTextTen
      /// converter.
      /// </summary>
      [Serializable]
      internal sealed class HaitouRimawariBinder : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, carried forward unchanged.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.SecT _arg7;

          /// <summary>
          /// The stored values run up to SecurityType (_arg7); JsecCode arrives as the Invoke
          /// argument.
          /// </summary>
          internal HaitouRimawariBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6, BaseDef.SecT _arg7)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
              this._arg7 = _arg7;
          }
          /// <summary>
          /// _arg8 is the JsecCode text produced by JTokenTextNine.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg8)
          {
              // HaitouRimawari has no fallback, so if this field cannot be read the bind fails and
              // no row is produced for the entry.
              return jparser.Bind<string,Tuple<KantanSymbolSearchCellVM,bool>>(atAs<string>("HaitouRimawari",new SymbolSearchParsers.JTokenTextTen()), new SymbolSearchParsers.EzTradableValueBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8));
          }
      }
      /// <summary>
      /// Receives the parsed SecurityType as a BaseDef.SecT and reads JsecCode next. It is the only
      /// binder whose argument is that enum-like type.
      /// </summary>
      [Serializable]
      internal sealed class JsecCodeBinder : FSharpFunc<BaseDef.SecT,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, carried forward unchanged.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg6;

          /// <summary>
          /// Stores the five values from before ExchangeSearchCombiner and the string that combiner
          /// received (_arg6).
          /// </summary>
          internal JsecCodeBinder(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5, string _arg6)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
              this._arg6 = _arg6;
          }
          /// <summary>
          /// _arg7 is the SecurityType value that JTokenToSecTConverter produced inside
          /// ExchangeSearchCombiner's parser.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(BaseDef.SecT _arg7)
          {
              // JsecCode is read without a fallback: a missing domestic code fails the whole entry
              // rather than giving a blank cell.
              return jparser.Bind<string,Tuple<KantanSymbolSearchCellVM,bool>>(atAs<string>("JsecCode",new SymbolSearchParsers.JTokenTextNine()), new SymbolSearchParsers.HaitouRimawariBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7));
          }
      }
      /// <summary>
      /// Entry point of the per-entry chain after the exchange code and earlier strings have been
      /// read; it starts the security-type step.
      /// </summary>
      [Serializable]
      internal sealed class ExchangeSearchCombiner : FSharpFunc<string,JsonParser<Tuple<KantanSymbolSearchCellVM,bool>>>
      {
          /// <summary>
          /// The shared view model, passed to the first binder and from there through the whole
          /// chain.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public KantanSearchResultVM @this;
          /// <summary>
          /// _arg1 to _arg4 are strings gathered before this combiner was built. They keep the same
          /// positions in every later binder and in the cell.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg1;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg2;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg3;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public string _arg4;
          /// <summary>
          /// The exchange code; from here on it always travels as the fifth captured value.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public BaseDef.ExchangeCode _arg5;

          /// <summary>
          /// Stores the values without checks; any null here reaches the cell constructor
          /// unchanged.
          /// </summary>
          internal ExchangeSearchCombiner(KantanSearchResultVM @this, string _arg1, string _arg2, string _arg3, string _arg4, BaseDef.ExchangeCode _arg5)
          {
              this.@this = @this;
              this._arg1 = _arg1;
              this._arg2 = _arg2;
              this._arg3 = _arg3;
              this._arg4 = _arg4;
              this._arg5 = _arg5;
          }
          /// <summary>
          /// _arg6 is the last string read before SecurityType, and it becomes the sixth captured
          /// value in every later binder.
          /// </summary>
          public override JsonParser<Tuple<KantanSymbolSearchCellVM,bool>> Invoke(string _arg6)
          {
              // SecurityType is required as well; the chain only continues to the optional fields
              // once the exchange, security type and domestic code have all parsed.
              return jparser.Bind<BaseDef.SecT,Tuple<KantanSymbolSearchCellVM,bool>>(atAs<BaseDef.SecT>("SecurityType",new SymbolSearchParsers.JTokenToSecTConverter()), new SymbolSearchParsers.JsecCodeBinder(@this, _arg1, _arg2, _arg3, _arg4, _arg5, _arg6));
          }
      }
  }
}
