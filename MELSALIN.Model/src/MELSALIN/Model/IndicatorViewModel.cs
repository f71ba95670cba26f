/*
 * Loads a list of rows from a REST request whose query is built from a period and a country code.
 * Period and CountryKbn only store values; UpdateReqParam turns them into reqParam, and each
 * OnActivate sends reqParam once, without polling, with the answer going to
 * IndicatorViewClosures.JsonConvertHandler. After either property changes, UpdateReqParam must run
 * before the next activation, or the old query is sent. convF loads a JSON array into the row
 * list.
 */
namespace MELSALIN.Model
{
  using JP = Newtonsoft.Json.Linq.Extensions;
  using SW = System.Windows;
  using TOption = Microsoft.FSharp.Core.FSharpOption<System.DateTime>;
  using System;
  using Newtonsoft.Json.Linq;
  using Newtonsoft.Json;
  using System.Windows.Input;
  using static MELSALIN.Model.ModelCommonUtil;
  using static MELSALIN.Model.Core.VmUtil;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Quotations;
  using Microsoft.FSharp.Linq;
  using MELSALIN.Common;
  using static MELSALIN.Common.CommonUtil;
  using Trading.Orders;
  [Serializable]
  public class IndicatorViewModel : ListKVVM {
    internal FSharpRef<IndicatorViewModel> @this;
    internal FSharpRef<bool> _canUse;
    internal int _countryKbn;
    internal string _period;
    internal string reqParam;
    internal OPTBtnVM _countryPickVM;
    internal OPTBtnVM _periodPickVM;
    internal IDisposable subscription;
    internal int initFlag;
    /// <summary>
    /// Re-requests on every activation, using whatever reqParam holds at that moment.
    /// </summary>
    public override void OnActivate() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      RequestIndicators();
    }
    public override bool HaveToLogin() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      return true;
    }
    /// <summary>
    /// Period "M" and CountryKbn 2 give "Period=M&amp;CountryKbn=2". A null Period leaves its value
    /// empty, since string.Format writes null as empty, and values are inserted without URL
    /// escaping.
    /// </summary>
    public void UpdateReqParam() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      reqParam = string.Format("Period={0}&CountryKbn={1}", _period, _countryKbn);
    }
    /// <summary>
    /// Returns the current contents of the _canUse ref cell.
    /// </summary>
    public bool CanUse {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _canUse.contents;
      }
    }
    public OPTBtnVM CountryPickVM {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _countryPickVM;
      }
    }
    public OPTBtnVM PeriodPickVM {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _periodPickVM;
      }
    }
    public string Period {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _period;
      }
      set {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _period = value;
      }
    }
    public int CountryKbn {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _countryKbn;
      }
      set {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _countryKbn = value;
      }
    }
    internal void convF(Newtonsoft.Json.Linq.JToken jt) {
      // Casts the token to JArray, so any other JSON shape throws InvalidCastException, then loads
      // it with no extra keys and no row commands.
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<IndicatorViewModel>(@this.contents).SetKVList(((Newtonsoft.Json.Linq.JArray)jt), Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(), null, Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
    }
    internal void RequestIndicators() {
      // Makes one request through the base Request with PollingMode.NoPolling, so the data
      // refreshes only when RequestIndicators runs again.
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<IndicatorViewModel>(@this.contents).Request(RestUtil.QueryParam.NewQ(reqParam), new IndicatorViewClosures.JsonConvertHandler(this), PollingMode.NoPolling, null);
    }
    internal void avoidOptimizeF() {
      subscription.Dispose();
    }
  }
}
