/*
 * Supplies F# function objects that symbol list view models call, mostly for navigation and JSON
 * reading. Each handler unpacks its argument, forwards it to a shared helper or a captured view
 * model, and returns null, which is how F# unit appears at runtime. The detail handler runs in two
 * steps: it first turns the list view model and key-value owner into a six-part parameter tuple,
 * then spreads that tuple into navToDetail. SettingMenuData keeps static setting state, and its
 * SectionBuilder is bound when the type is initialized.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.Setting;
using ElnoRex.FS;
namespace App.OrderFlow{
internal static class ThemeFilters{
 /// <summary>
 /// A predicate that returns true for every ThemeCategory, so any theme filter built from it keeps
 /// all categories.
 /// </summary>
 [global::System.Serializable] internal sealed class AcceptAllThemes : FSharpFunc<ThemeCategory,bool>{
  [global::System.Diagnostics.DebuggerNonUserCode] internal AcceptAllThemes(){}
  public override bool Invoke(ThemeCategory ctgr){ return true; }
 }
}}
namespace App.OrderFlow{
internal static class SymbolListFunctions{
  /// <summary>
  /// Takes F# tupled arguments as two parameters and leaves the work to kvToPrms. The six parts of
  /// the result go to navToDetail in the same order.
  /// </summary>
  internal static Tuple<GeneralSymbolListVMBase,SecT,string,string,ExchangeCode,string> ToDetailParams(GeneralSymbolListVMBase tupledArg0,KVOwner tupledArg1)=>ModelCommonUtil.kvToPrms<GeneralSymbolListVMBase>(tupledArg0,tupledArg1);
 [global::System.Serializable] internal sealed class JTokenToInt : FSharpFunc<Newtonsoft.Json.Linq.JToken,int>{
  [global::System.Diagnostics.DebuggerNonUserCode] internal JTokenToInt(){}
  /// <summary>
  /// Newtonsoft's explicit int conversion throws when the token's value cannot be turned into an
  /// integer.
  /// </summary>
  public override int Invoke(Newtonsoft.Json.Linq.JToken value){ return (int)value; }
 }
 [global::System.Serializable] internal sealed class ReturnIntParser : FSharpFunc<int,MELSALIN.Model.JsonParseUtil.JsonParser<int>>{
  [global::System.Diagnostics.DebuggerNonUserCode] internal ReturnIntParser(){}
  /// <summary>
  /// Wraps an int that has already been read into a JsonParser through jparser.Return.
  /// </summary>
  public override MELSALIN.Model.JsonParseUtil.JsonParser<int> Invoke(int _arg1){ return JsonParseUtil.jparser.Return<int>(_arg1); }
 }
 [global::System.Serializable] internal sealed class SecurityTransferConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken,Unit>{
  /// <summary>
  /// Holds the captured view model, so every call acts on that one instance.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] public SecurityTransferStatusVM @this;
  internal SecurityTransferConverter(SecurityTransferStatusVM @this){ this.@this=@this; }
  /// <summary>
  /// Sends the token to the view model's convF and returns null as unit.
  /// </summary>
  public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt){ @this.convF(jt); return null; }
 }
 [global::System.Serializable] internal sealed class NavToChartHandler : FSharpFunc<Tuple<GeneralSymbolListVMBase,KVOwner>,Unit>{
  [global::System.Diagnostics.DebuggerNonUserCode] internal NavToChartHandler(){}
  /// <summary>
  /// Splits the tuple and passes both parts to navToChart.
  /// </summary>
  public override Unit Invoke(Tuple<GeneralSymbolListVMBase,KVOwner> tupledArg){ var slvm=tupledArg.Item1;var kv=tupledArg.Item2;GeneralSymbolListUtil.navToChart<GeneralSymbolListVMBase>(slvm,kv);return null; }
 }
 [global::System.Serializable] internal sealed class NavToDetailHandler : FSharpFunc<Tuple<GeneralSymbolListVMBase,KVOwner>,Unit>{
  [global::System.Diagnostics.DebuggerNonUserCode] internal NavToDetailHandler(){}
  /// <summary>
  /// Builds the parameters from the pair first, because navToDetail takes six separate values and
  /// not the view model and key-value owner.
  /// </summary>
  public override Unit Invoke(Tuple<GeneralSymbolListVMBase,KVOwner> x){ var tupledArg=ToDetailParams(x.Item1,x.Item2);ModelCommonUtil.navToDetail<GeneralSymbolListVMBase>(tupledArg.Item1,tupledArg.Item2,tupledArg.Item3,tupledArg.Item4,tupledArg.Item5,tupledArg.Item6);return null; }
 }
 [global::System.Serializable] internal sealed class ReloadStatusHandler : FSharpFunc<User,Unit>{
  [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] public ExchangeSymbolListVM @this;
  /// <summary>
  /// Ignores the User argument and reloads the status view model held by the captured list view
  /// model.
  /// </summary>
  public override Unit Invoke(User _arg1){ @this._statusVM.Reload();return null; }
 }
}}
namespace App.OrderFlow{
internal static class SettingMenuData{
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly FSharpOption<FSharpFunc<UserSetting,FSharpFunc<AccAttr,UserSetting>>> UserSettingTransform;
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly FSharpList<MarginTerm> MarginTooltips;
 /// <summary>
 /// Bound once when the type is initialized. It maps a menu parameter to the array of section view
 /// models.
 /// </summary>
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly Func<MELSALIN.Model.SettingUtil.SettingMenuPrm,MELSALIN.Model.SettingUtil.SectionVM[]> SectionBuilder = ElnoRex.FS.SettingUtil.SettingMenuDispatcher.Invoke;
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int LoadStage;
}}
