/*
 * Loads commission course options and the account's current choices from two REST endpoints, shows
 * them as one row per commission type, and posts the settings back. AccountCommissionVM.convF
 * starts AccountCommissionSettingVM.getRes, which fetches the course list, rebuilds the rows and
 * only then calls getReq, whose handler writes each type's current course code into the matching
 * row. Both responses go through comListParser, which reads ResultCode, Message and a ResultList
 * of CommissionType/CourseCode/CourseName objects. setReq serializes the rows and either posts a
 * close-popup message or shows an alert.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;

using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.Services;
using static MELSALIN.Model.JsonRenderUtil;

using CourseListResult = System.Tuple<string, string, Microsoft.FSharp.Collections.FSharpList<MELSALIN.Model.CourceItem>>;
using RequestResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace MELSALIN.Model
{
  /// <summary>
  /// One ResultList entry: the commission type it belongs to, its course code and its display name.
  /// </summary>
  public class CourceItem
  {
    public int tType { get; set; } // tradeType, commissionType
    public int code {get;set;}
    public string name  {get;set;}
    public CourceItem(int t, int c, string n){
      tType = t;
      code = c;
      name = n;
    }
  }
  
  public class AccountCommissionVM
  {
    private Model md;
    public AccountCommissionSettingVM comSettingVM { get; private set; }

    public AccountCommissionVM(Model model)
    {
      md = model;
      comSettingVM = new AccountCommissionSettingVM(model);
    }

    /// <summary>
    /// The JSON argument is ignored; this only starts the course-list load.
    /// </summary>
    public void convF(JToken jt)
    {
      comSettingVM.getRes();
    }
  }

  /// <summary>계좌원격설정 수수료 설정 VM</summary>
  public class AccountCommissionSettingVM
  {
    /// <summary>
    /// Rows in first-appearance order of commission type; getRes replaces the inner collection
    /// rather than this wrapper, so holders of items keep the same object.
    /// </summary>
    internal Items.ObservableItems<CommissionCourceRowVM> _items;
    public Items.ObservableItems<CommissionCourceRowVM> items { get { return _items; } }

    internal JsonParseUtil.JsonParser<CourseListResult> comListParser;

    private Model md;

    public AccountCommissionSettingVM(Model model)
    {
      md = model;
      _items = new Items.ObservableItems<CommissionCourceRowVM>(new CommissionCourceRowVM[0]);

      // Parses one ResultList element; a later field is read only after the earlier one parses, so
      // each key must be present.
      var comParser =
        JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("CommissionType", FuncConvert.FromFunc<JToken, int>(v => (int)v)),
          FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<CourceItem>>(tType =>
            JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("CourseCode", FuncConvert.FromFunc<JToken, int>(v => (int)v)),
              FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<CourceItem>>(code =>
                JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("CourseName", FuncConvert.FromFunc<JToken, string>(toInvariantString)),
                  FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<CourceItem>>(name =>
                    JsonParseUtil.jparser.Return(new CourceItem(tType, code, name))))))));

      // Yields (ResultCode, Message, courses as an F# list) and is shared by both GET requests.
      comListParser =
        JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("ResultCode", FuncConvert.FromFunc<JToken, string>(toInvariantString)),
          FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<CourseListResult>>(resCode =>
            JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Message", FuncConvert.FromFunc<JToken, string>(toInvariantString)),
              FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<CourseListResult>>(message =>
                JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt<CourceItem[]>("ResultList", JsonParseUtil.arrayAs<CourceItem>(comParser)),
                  FuncConvert.FromFunc<CourceItem[], JsonParseUtil.JsonParser<CourseListResult>>(courses =>
                    JsonParseUtil.jparser.Return(new CourseListResult(resCode, message, ArrayModule.ToList(courses)))))))));
    }

    private static string toInvariantString(JToken value)
    {
      // A missing token becomes an empty string, so a missing ResultCode never equals "0".
      if ((object)value == null)
        return "";
      var formattable = value as IFormattable;
      // Values that implement IFormattable (such as numbers) are formatted with invariant culture,
      // so "0" does not depend on the device locale.
      return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
    }

    private void postVMsg(ViewMessage vMsg) => GlobalDef.postVMsg(this, vMsg);

    public JRVal getBody()
    {
      // Produces one JSON array element per row, in current row order.
      return JRUtil.genArr(SeqModule.ToList(SeqModule.Map(FuncConvert.FromFunc<CommissionCourceRowVM, JRVal>(courseToJson), _items._items)));
    }

    public void setReq()
    {
      var content = JsonRenderUtil.renderJson(getBody()); 
      var requester = (IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester));
      // The POST runs asynchronously; nothing here waits for it.
      var request = requester.Request(HttpMethod.Post, "SetAccountCommission", "", content, false, null);
      var flow = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(request,
        FuncConvert.FromFunc<RequestResult, FSharpAsync<Unit>>(resPhase2 =>
        {
          // Only a transport-level error is reported; any other result counts as success.
          var e = resPhase2 as RequestResult.Error;
          if (e != null)
          {
            var errStr = e.item.Item2;
            // The error is wrapped as an HTTP parse error so that rprErrToS can format it for the
            // alert.
            var err2 = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(e.item.Item1, errStr));
            ViewInteraction.showAlertImmediate(rprErrToS(err2), "OK");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          postVMsg(ViewMessage.VMClosePopup);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
      FSharpAsync.Start(flow, null);
    }

    private void getReq()
    {
      var onF = FuncConvert.FromAction<CourseListResult>(x =>
      {
        var resCode = x.Item1;
        var courseItems = x.Item3;
        // Any other result code leaves the rows untouched.
        if (string.Equals(resCode, "0"))
        {
          ListModule.Iterate(FuncConvert.FromAction<CourceItem>(ci =>
          {
            FSharpOption<CommissionCourceRowVM> tmp =
              SeqModule.TryFind(FuncConvert.FromFunc<CommissionCourceRowVM, bool>(vm => vm.tradeType == ci.tType), _items._items);
            // Entries whose type has no row are skipped; if a type appears twice, the later entry
            // overwrites the earlier one.
            if (tmp == null)
              return;
            // Sets the row's selected course, which starts at 0 until this response arrives.
            tmp.Value._curValSub.Value = ci.code;
          }), courseItems);
        }
      });
      FSharpAsync.Start(RestUtil.reqOnceBase("GetAccountCommission", "", comListParser, onF, FuncConvert.FromAction(() => { }), false), null);
    }

    private JRVal courseToJson(CommissionCourceRowVM item)
    {
      return JRUtil.genObj("", "");
    }

    private string getTitle(int commissionType)
    {
      // Types 0 and 1 have their own titles; every other value falls back to "HTS/MTS".
      if (commissionType == 0)
        return "온라인 매매";
      else if(commissionType == 1)
        return "전화주문매매";
      else
        return "HTS/MTS";
    }

    public void getRes()
    {
      var onF = FuncConvert.FromAction<CourseListResult>(x =>
      {
        var resCode = x.Item1;
        var courseItems = x.Item3;
        if (string.Equals(resCode, "0"))
        {
          // Builds one row per distinct commission type, keeping the first occurrence's order;
          // e.g. types [0, 1, 0] give rows for 0 then 1.
          var rows = new Items.ObservableItems<CommissionCourceRowVM>(SeqModule.ToArray(SeqModule.Map(
            FuncConvert.FromFunc<CourceItem, CommissionCourceRowVM>(ci => new CommissionCourceRowVM(ci.tType, getTitle(ci.tType))),
            SeqModule.DistinctBy(FuncConvert.FromFunc<CourceItem, int>(ci => ci.tType), courseItems))));
          // Each row always has a match, because rows come from this same list; with (0,1,A),
          // (1,1,B), (0,2,C), row 0 gets A/1 and C/2, and row 1 gets B/1.
          ListModule.Iterate(FuncConvert.FromAction<CourceItem>(ci =>
          {
            FSharpOption<CommissionCourceRowVM> tmp =
              SeqModule.TryFind(FuncConvert.FromFunc<CommissionCourceRowVM, bool>(vm => vm.tradeType == ci.tType), rows._items);
            if (tmp == null)
              return;
            tmp.Value.AddCourceItem(ci);
          }), courseItems);
          // The new rows are swapped in and the change event fires before getReq runs, so the
          // current selections land on the rows the view now shows.
          _items._items = rows._items;
          _items._itemsChgdEvt.Trigger(null);
          getReq();
        }
      });
      FSharpAsync.Start(RestUtil.reqOnceBase("GetCommissionCourseList", "", comListParser, onF, FuncConvert.FromAction(() => { }), false), null);
    }
  }

  public class CommissionCourceRowVM
  {
    public string title { get; private set; }
    public int tradeType { get; private set; }
    /// <summary>
    /// Course choices for this type as (name, code) pairs, in response order.
    /// </summary>
    private List<Tuple<string, int>> _items;
    public IReadOnlyList<Tuple<string, int>> items { get { return _items; } }
    /// <summary>
    /// Bindable code of the selected course; getReq writes it.
    /// </summary>
    internal readonly BVar<int> _curValSub;

    public CommissionCourceRowVM(int _tradeType, string _title)
    {
      title = _title;
      tradeType = _tradeType;
      _items = new List<Tuple<string, int>>();
      _curValSub = BVar<int>.init(0);
    }

    public void AddCourceItem(CourceItem ci)
    {
      _items.Add(new Tuple<string, int>(ci.name, ci.code));
    }
  }
}
