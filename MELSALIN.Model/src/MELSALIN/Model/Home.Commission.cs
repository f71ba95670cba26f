using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// One commission course of a trade type, as GetCommissionCourseList and GetAccountCommission
    /// list them (CommissionType, CourseCode, CourseName). The same class as AccountVM.cs's, which
    /// stays out of the build (see the README).
    /// </summary>
    public class CourceItem
    {
        public int tType { get; set; } // tradeType, commissionType
        public int code { get; set; }
        public string name { get; set; }
        public CourceItem(int t, int c, string n)
        {
            tType = t;
            code = c;
            name = n;
        }
    }

    /// <summary>
    /// Constructor and bound members of the commission row (Home.cs holds its fields): the row is
    /// as tall as its choice list, and SeleVM is the choice page over its courses.
    /// </summary>
    public partial class CommissionCourceRowVM
    {
        internal SettingUtil.SettingSelectVM _seleVM;

        public CommissionCourceRowVM(int tradeType, string title, FSharpList<CourceItem> courceItems, int itemHeight)
        {
            this.tradeType = tradeType;
            this.title = title;
            this._courceItems = courceItems;
            // The selection stays 0 until the account's current course arrives.
            this._curValSub = new CommonUtil.Subject<int>(0);
            this.itemHeight = itemHeight;
            this._heightSub = new CommonUtil.Subject<int>(itemHeight * ListModule.Length(courceItems));
            this._seleVM = SettingUtil.toSeleVM(title, this.toSeleItem(), this._curValSub);
        }

        public string Title => this.title;
        public int TradeType => this.tradeType;
        public CommonUtil.Subject<int> HeightSub => this._heightSub;
        public SettingUtil.SettingSelectVM SeleVM => this._seleVM;
    }

    public partial class AccountCommissionSettingVM
    {
        /// <summary>Height of one choice (the choice list's RowHeight).</summary>
        internal const int courceItemHeight = 48;

        public AccountCommissionSettingVM()
        {
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            // Titles per commission type, as the course list names them.
            this.titleDic = ListModule.OfArray(new[] {
                new Tuple<int, string>(0, "インターネット取引"),
                new Tuple<int, string>(1, "電話取引"),
            });
            // Every element of ResultList carries CommissionType, CourseCode and CourseName; the
            // course list and the account's current courses share this parser.
            FSharpFunc<JToken, string> toS = FuncConvert.FromFunc<JToken, string>(toInvariantString);
            FSharpFunc<JToken, int> toI = FuncConvert.FromFunc<JToken, int>(v => (int)v);
            var comParser =
              JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("CommissionType", toI),
                FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<CourceItem>>(tType =>
                  JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("CourseCode", toI),
                    FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<CourceItem>>(code =>
                      JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("CourseName", toS),
                        FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<CourceItem>>(name =>
                          JsonParseUtil.jparser.Return(new CourceItem(tType, code, name))))))));
            this.comListParser =
              JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("ResultCode", toS),
                FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, FSharpList<CourceItem>>>>(resCode =>
                  JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Message", toS),
                    FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, FSharpList<CourceItem>>>>(message =>
                      JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt<CourceItem[]>("ResultList", JsonParseUtil.arrayAs<CourceItem>(comParser)),
                        FuncConvert.FromFunc<CourceItem[], JsonParseUtil.JsonParser<Tuple<string, string, FSharpList<CourceItem>>>>(courses =>
                          JsonParseUtil.jparser.Return(new Tuple<string, string, FSharpList<CourceItem>>(resCode, message, ArrayModule.ToList(courses)))))))));
        }

        internal static string toInvariantString(JToken value)
        {
            // A missing token becomes "". Formattable values use the invariant culture.
            if ((object)value == null)
                return "";
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
