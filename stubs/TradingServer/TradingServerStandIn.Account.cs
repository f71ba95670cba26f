// Stand-in for the trading server (see TradingServerStandIn.cs): the account's requests. It keeps
// the account's book for the run: its cash, the orders sent (each with a fresh order number) and
// the positions. A limit order waits until it is replaced or cancelled; a market order executes at
// once at the symbol's price (the symbol table, TradingServerStandIn.Symbols.cs) and opens a
// position, or settles one (a sell of cash stock, a closing margin order). Nothing else executes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>An order as sent (SendOrder's keys), its number, state and execution.</summary>
        sealed class Order
        {
            public string Id;
            public JObject Sent;
            public Sym Sym;
            public decimal Price, Qty, ExecPrice, ExecQty, Gain, Commission;   // Gain: of a settlement
            public int State;                 // OrderState: 1 working, 2 executed, 3 cancelled
            public DateTime Ordered, Updated;
            public int Side => (int)Sent["Side"];
            public int CashMargin => (int)Sent["CashMargin"];
            public bool IsMarket => (int)Sent["PriceType"] == 1;
        }

        /// <summary>A position (a holding of cash stock or an open margin trade).</summary>
        sealed class Position
        {
            public string Id;
            public Sym Sym;
            public int Side, CashMargin, AccountType, MarginTradeType;
            public decimal Qty, Price;
            public DateTime Opened;
        }

        const decimal StartCash = 3000000m;
        decimal cash = StartCash;
        readonly List<Order> orders = new List<Order>();
        readonly List<Position> positions = new List<Position>();
        // Settings the app sends and reads back (name of the setting -> its reply).
        readonly Dictionary<string, JObject> kept = new Dictionary<string, JObject>();
        readonly Dictionary<string, DateTime> readNotices = new Dictionary<string, DateTime>();   // notice ID -> when read
        int lastOrderNo, lastPositionNo;
        string panelCashMargin, panelSide;   // the last order panel's trade and side (its polls name only the ticket)

        static string Day(DateTime t) => t.ToString("yyyyMMdd", Inv);
        /// <summary>A day sent as yyyyMMdd, as the screens show it (yyyy/MM/dd); "" when none.</summary>
        static string DayText(JToken day) => DateTime.TryParseExact((string)day, "yyyyMMdd", Inv, DateTimeStyles.None, out var d) ? d.ToString("yyyy/MM/dd", Inv) : "";
        static string Stamp(DateTime t) => t.ToString("yyyyMMddHHmmss", Inv);
        static decimal PriceNow(Sym s) => QuoteOf(s, DateTime.Now).Price;

        /// <summary>The reply to an account request named name, or null when it is not one.</summary>
        string AccountReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            JObject b = body == null ? new JObject() : JObject.Parse(body);
            lock (orders)
            {
                // An order, replace, cancel or buy-back sent (CheckMode 1, not the confirm step's
                // check) with a wrong trade PIN is refused and nothing is kept.
                if (name is "SendOrder" or "ReplaceOrder" or "CancelOrder" or "CancelOrders" or "KaitoriSeikyu" && (string)b["CheckMode"] == "1" && (string)b["TradePassword"] != TradePassword())
                    return new JObject { ["Result"] = "1", ["ResultCode"] = "1", ["Message"] = "取引暗証番号が正しくありません。" }.ToString();
                switch (name)
                {
                    case "OrderPanel":
                        // The simple mode's panel asks with the query (GET), the others with the body.
                        return OrderPanel(b.HasValues ? b : new JObject(q.AllKeys.Select(k => new JProperty(k, q[k])))).ToString();
                    case "OrderBookPanel":
                        return OrderBookPanel(q).ToString();
                    case "2WayPanel":
                        return TwoWayPanel(q).ToString();
                    case "SendOrder":
                        return SendOrder(b).ToString();
                    case "GetOrder":
                        // The order list (OrderListViewModel.convF): Result 0, TotalCount, the rows.
                        var listed = orders.Where(o => Kept(o, q["_where"])).ToList();
                        return new JObject { ["Result"] = 0, ["TotalCount"] = listed.Count, ["ResultList"] = new JArray(listed.Select(OrderRow)) }.ToString();
                    case "GetOrderDetail":
                        // One order (OrderDetailViewModelBase.convF): its fields under "Order", the
                        // executions, whether it may still be replaced or cancelled.
                        return OrderOf(q["ID"]) is Order d ? new JObject { ["Result"] = 0, ["Order"] = OrderDetail(d) }.ToString() : NoOrder();
                    case "ReplacePanel":
                    case "CancelPanel":
                        // The replace panel's order (RepUtil.repInfoParser).
                        return OrderOf(q["OrderID"]) is Order r ? ReplacePanel(r).ToString() : NoOrder();
                    case "ReplaceOrder":
                        return Replace(b).ToString();
                    case "CancelOrder":
                        return Cancel(b).ToString();
                    case "CancelOrders":
                    {
                        // A board row's working orders cancelled at once (OrderUtil.seleCancelToJson, CheckMode 1):
                        // OrderCount the orders asked, ExecutedCount those cancelled (seleCancelResParser).
                        var asked = ((JArray)b["OrderIds"]).Select(id => OrderOf((string)id)).ToList();
                        var working = asked.Where(o => o != null && o.State == 1 && (int)b["CheckMode"] == 1).ToList();
                        foreach (var o in working) { o.State = 3; o.Updated = DateTime.Now; }
                        return new JObject { ["Result"] = "0", ["OrderCount"] = asked.Count, ["ExecutedCount"] = working.Count }.ToString();
                    }
                    case "GetPositionSummary":
                        return PositionSummary(q).ToString();
                    case "GetPosition":
                        return PositionDetail(q).ToString();
                    case "AccountAssetSummary":
                        return AssetSummary().ToString();
                    case "GetWallet":
                        return Wallet().ToString();
                    case "HomePositionList":
                        return HomePositions().ToString();
                    case "AccountPL":
                        return ProfitAndLoss().ToString();
                    case "AccountPLDetail":
                        return ProfitAndLossDetail(q).ToString();
                    case "TradeHistory":
                        return TradeHistory(q).ToString();
                    case "GetAccountCommission":
                    case "GetCommissionCourseList":
                    case "SetAccountCommission":
                        return Commission(name, b).ToString();
                    case "NotifyContents":
                        return Notices(q).ToString();
                    case "ReadNotifyContents":
                        // {ID, ReadState 2}: the notice is read.
                        readNotices[(string)b["ID"]] = DateTime.Now;
                        return Ok().ToString();
                    case "MailInfo":
                        // The mail notices (MailSettingVM's parser): MailInfoParam[0].MailTypes, as SetMailInfo sends them.
                        return Kept("MailInfo", new JObject { ["MailInfoParam"] = new JArray(new JObject { ["MailTypes"] = new JArray(
                            new[] { "Execution", "OrderExpire", "MarginCall" }.Select(t => new JObject { ["Type"] = t, ["Enable"] = true })) }) }).ToString();
                    case "GetLoginInformSetting":
                        // The login notices: SuccessInform, then ResultList.FailureInform.
                        var inform = Kept("LoginInformSetting", new JObject { ["SuccessInform"] = false, ["FailureInform"] = true });
                        return new JObject { ["Result"] = 0, ["SuccessInform"] = inform["SuccessInform"], ["ResultList"] = new JObject { ["FailureInform"] = inform["FailureInform"] } }.ToString();
                    case "GetDividendReceiveType":
                        // DividedReceiveClosures' parser: ResultCode, Message, DividendReceiveType and its text.
                        var div = Kept("DividendReceiveType", new JObject { ["DividendReceiveType"] = 1 });
                        div["ResultCode"] = "0";
                        div["Message"] = "";
                        div["BackOfficeDividendReceiveTypeText"] = new[] { "", "株式数比例配分方式", "登録配当金受領口座方式", "配当金領収証方式" }[(int)div["DividendReceiveType"]];
                        return div.ToString();
                    case "GetAccountInfo":
                        // The account's master (SetJrNisaSupport, VipVM): AccountMaster.IsJrNISAAccount as SetAccountType set it.
                        return new JObject { ["Result"] = 0, ["IsVipUser"] = false, ["AccountMaster"] = new JObject { ["IsJrNISAAccount"] = IsJrNisa() } }.ToString();
                    case "GetNisaOpenAccount":
                        // The NISA account (SetJrNISAVM): the day it opened, 30 days ago (Date), and as an OLE date (Account)
                        // the account type the switch set, by the app's rule: up to 120 days before now 一般NISA, 120 to 121 ジュニアNISA.
                        var nisaAccount = IsJrNisa() ? DateTime.Now.AddDays(-120.5).ToOADate() : DateTime.Today.AddDays(-30).ToOADate();
                        return new JObject { ["Result"] = 0, ["Account"] = nisaAccount, ["Date"] = DateTime.Today.AddDays(-30) }.ToString();
                    case "SetAccountType":
                        // {Type}: 1 the general account, 2 the Junior NISA account; the reply carries the
                        // type and the account's master as it is now (SetJrNISAUtil.setAccTypeResParser).
                        kept["AccountType"] = b;
                        var set = Ok();
                        set["Type"] = b["Type"];
                        set["AccountMaster"] = JObject.Parse(AccountMaster(AccountOf(req)));
                        return set.ToString();
                    case "SetMailInfo":
                    case "SetLoginInformSetting":
                    case "SetDividendReceiveType":
                        // A setting sent: kept as sent, read back by its Get request.
                        kept[name.Substring(3)] = b;
                        return Ok().ToString();
                    case "SetPasswordTrade":
                        // The trade password set ({TradePassword}); a reset asked for is done.
                        kept["PasswordTrade"] = b;
                        kept.Remove("ResetPasswordTrade");
                        return Ok().ToString();
                    case "ResetPasswordTrade":
                        // A reset asked for: the next sign-in asks for a new trade password (AuthenticationResult).
                        kept["ResetPasswordTrade"] = b;
                        return Ok().ToString();
                    case "GetAccountContract":
                        // The count of executed orders (the review prompt after a sign-in, ModelCommonUtil's LoginCountAsyncBody).
                        return new JObject { ["Result"] = 0, ["ContractCount"] = orders.Count(o => o.State == 2) }.ToString();
                    case "SLTOUList":
                        return OddLots().ToString();
                    case "KaitoriSeikyu":
                        // A buy-back request of a symbol's odd lot in an account type ({Symbol, AccountType, TradePassword, ...}).
                        kept["Kaitori@" + b["Symbol"] + "@" + b["AccountType"]] = b;
                        return Ok().ToString();
                    case "SwapCalendar":
                        return SwapCalendar(q).ToString();
                    default:
                        return null;
                }
            }
        }

        /// <summary>The trade PIN of the account whose book this is: the one SetPasswordTrade last set, else its own.</summary>
        string TradePassword() =>
            kept.TryGetValue("PasswordTrade", out var set) ? (string)set["TradePassword"] : Accounts[0].TradePassword;

        /// <summary>The sign-in's AuthenticationResult (Services.authResParser): after a trade password
        /// reset the account must set a new one (NotChangeTradePasswordFlg), else nothing (null).</summary>
        string AuthenticationResult()
        {
            lock (orders)
                return kept.ContainsKey("ResetPasswordTrade") ? "{\"NotReadDocumentFlg\":false,\"NotChangeTradePasswordFlg\":true}" : "null";
        }

        /// <summary>Whether the account is switched to its Junior NISA account (SetAccountType's Type 2).</summary>
        bool IsJrNisa()
        {
            lock (orders)
                return kept.TryGetValue("AccountType", out var t) && (int)t["Type"] == 2;
        }

        static JObject Ok() => new JObject { ["Result"] = 0, ["ResultCode"] = "0", ["Message"] = "" };

        /// <summary>The defaults of a setting with what the app last sent for it.</summary>
        JObject Kept(string setting, JObject defaults)
        {
            var r = (JObject)defaults.DeepClone();
            if (kept.TryGetValue(setting, out var sent))
                foreach (var kv in sent) r[kv.Key] = kv.Value.DeepClone();
            r["Result"] = 0;
            return r;
        }

        /// <summary>
        /// Whether the order list's refine (GetOrder's _where, OrderListViewModel) keeps an order:
        /// Symbol='code', then any of IsActive=true (working), IsActive=false (ended unexecuted),
        /// CumQty > 0 (executed).
        /// </summary>
        static bool Kept(Order o, string where)
        {
            if (string.IsNullOrEmpty(where)) return true;
            var sym = System.Text.RegularExpressions.Regex.Match(where, "Symbol='([^']*)'");
            if (sym.Success && sym.Groups[1].Value != o.Sym.Code) return false;
            int any = where.IndexOf('(');
            if (any < 0) return true;
            string states = where.Substring(any);
            return states.Contains("IsActive=true") && o.State == 1 || states.Contains("IsActive=false") && o.State != 1 && o.ExecQty == 0
                || states.Contains("CumQty > 0") && o.ExecQty > 0;
        }

        static string NoOrder() => new JObject { ["Result"] = 1, ["Message"] = "該当する注文がありません。" }.ToString();

        Order OrderOf(string id) => orders.FirstOrDefault(o => o.Id == id);

        /// <summary>The order panel's symbol, expiry days and the account's buying power (OPanelUtil.initParser).</summary>
        JObject OrderPanel(JObject b)
        {
            if ((string)b["CashMargin"] != null) (panelCashMargin, panelSide) = ((string)b["CashMargin"], (string)b["Side"]);
            var s = FindSymbol((string)b["Symbol"], (int?)b["SecurityType"], (int?)b["Exchange"]);
            if (s == null) return new JObject { ["Result"] = 1, ["Message"] = "銘柄がありません。" };
            decimal p = PriceNow(s);
            return new JObject
            {
                ["Result"] = 0,
                ["Symbol"] = new JObject
                {
                    ["Symbol"] = s.Code, ["Exchange"] = s.Exchange, ["SecurityType"] = s.SecT, ["SymbolName"] = s.Name,
                    ["CashSymbol"] = s.IsStock, ["StandardPrice"] = s.Base,
                    ["UpperLimit"] = s.Base * 1.3m, ["LowerLimit"] = s.Base * 0.7m, ["TradingUnit"] = s.IsStock ? 100 : 1,
                    ["TickSizeGroup"] = PriceRangeGroupCode, ["OrderPriceUnit"] = "円", ["QtyUnitName"] = s.IsStock ? "株" : "枚", ["ControlUnit"] = 1,
                    ["ExchangeDivisions"] = new JArray(new JObject { ["Exchange"] = s.Exchange, ["Name"] = ExchangeName(s.Exchange) }),
                    // A stock trades on margin, sold or bought: 制度信用 (MarginTerm 1; the app reads the term lists).
                    ["MarginSellTradeTypes"] = new JArray(s.IsStock ? new[] { 1 } : new int[0]),
                    ["MarginBuyTradeTypes"] = new JArray(s.IsStock ? new[] { 1 } : new int[0]),
                },
                // The trading days (Monday to Friday) of two weeks from today; IsDefault flags those up to
                // this week's Friday (on a weekend the coming one), so 今週中 is the last flagged.
                ["ExpireList"] = new JArray(Enumerable.Range(0, 14).Select(i => DateTime.Today.AddDays(i)).Where(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday)).Select(d => new JObject
                    { ["Caption"] = d.ToString("MM/dd", Inv), ["ExpireDay"] = Day(d), ["IsDefault"] = d <= DateTime.Today.AddDays((12 - (int)DateTime.Today.DayOfWeek) % 7) })),
                // The buying power of the trade: cash, or margin (CashMargin 2 new, 3 closing); a cash sell's (Side 1)
                // is the shares of the symbol held, less those working sells hold back.
                ["Asset"] = (string)b["CashMargin"] is "2" or "3" ? Rows(("信用新規建余力", MarginPower, "円"))
                    : (string)b["Side"] == "1" ? Rows(("売却可能数量", positions.Where(p => p.Sym == s && p.CashMargin == 1).Sum(p => p.Qty)
                        - orders.Where(o => o.State == 1 && o.Sym == s && o.Side == 1 && o.CashMargin == 1).Sum(o => o.Qty), "株"))
                    : Rows(("現物買付可能額", cash - Reserved, "円")),
                // The account's positions of the symbol, which a sell or a closing order settles.
                ["PositionSummary"] = new JArray(Sums(positions.Where(p => p.Sym == s))),
            };
        }

        /// <summary>
        /// The board order panel (板注文, OrderFullBoardVM: its first reply's Symbol with its ExpireDay,
        /// today as yyyyMMdd, then OrderBoardAsync's OrderingList, PositionSummaryReal and Asset): the
        /// order panel's reply with the symbol's working orders and its positions.
        /// </summary>
        JObject OrderBookPanel(NameValueCollection q)
        {
            var r = OrderPanel(PanelAsked(q));
            if ((int)r["Result"] != 0) return r;
            r["Symbol"]["ExpireDay"] = int.Parse(Day(DateTime.Today), Inv);
            r["OrderingList"] = new JArray(orders.Where(o => o.State == 1 && o.Sym.Code == (string)r["Symbol"]["Symbol"]).Select(o =>
            {
                var row = OrderRow(o);
                row["OrderPrice"] = row["Price"];
                row["LeavesQty"] = o.Qty - o.ExecQty;
                return row;
            }));
            r["PositionSummaryReal"] = r["PositionSummary"];
            return r;
        }

        /// <summary>
        /// The two-way panel (2WAY注文 and チャート注文, Order2WayUtil.initParser): the order panel's
        /// reply with, beside its Symbol, the order's expiry day (ExpireDay, today as yyyyMMdd) and
        /// the margin terms; its orders are sent as the order panel's (SendOrder).
        /// </summary>
        JObject TwoWayPanel(NameValueCollection q)
        {
            var r = OrderPanel(PanelAsked(q));
            if ((int)r["Result"] != 0) return r;
            r["ExpireDay"] = int.Parse(Day(DateTime.Today), Inv);
            r["MarginSellTradeTypes"] = r["Symbol"]["MarginSellTradeTypes"];
            r["MarginBuyTradeTypes"] = r["Symbol"]["MarginBuyTradeTypes"];
            return r;
        }

        /// <summary>
        /// The query of the board and two-way panels as the order panel's request: they name the
        /// trade by Commodity (1 cash, 2 margin); the board sends CashMargin=1 whatever it is
        /// (OrderFullBoardVM.restartReq).
        /// </summary>
        static JObject PanelAsked(NameValueCollection q)
        {
            var b = new JObject(q.AllKeys.Select(k => new JProperty(k, q[k])));
            b["CashMargin"] = q["Commodity"] == "2" ? "2" : "1";
            return b;
        }

        /// <summary>
        /// An order (OrderUtil.oResParser): the check (CheckMode 2) answers the confirm rows; the
        /// order itself (CheckMode 1) is kept with a fresh number, and a market order executes.
        /// </summary>
        JObject SendOrder(JObject b)
        {
            var s = FindSymbol((string)b["Symbol"], (int?)b["SecurityType"], (int?)b["Exchange"]);
            if (s == null) return new JObject { ["Result"] = "1", ["Message"] = "銘柄がありません。" };
            if (OffUnit(s, (decimal)b["Qty"])) return OffUnitRefusal(s);
            var o = new Order { Sent = b, Sym = s, Qty = (decimal)b["Qty"], Price = (decimal)b["Price"], State = 1, Ordered = DateTime.Now, Updated = DateTime.Now };
            decimal value = (o.IsMarket ? PriceNow(s) : o.Price) * o.Qty;
            // A cash buy beyond the buying power is refused (Result 1000007: the shortage the
            // simple order popup answers with its deposit step; a guess at the code).
            if (o.CashMargin == 1 && o.Side == 2 && value > cash - Reserved)
                return new JObject { ["Result"] = "1000007", ["Message"] = "現物買付可能額が不足しています。" };
            var reply = Accepted(ConfirmRows(s, b, o.IsMarket ? "成行" : o.Price.ToString("#,0.####", Inv) + "円", o.Qty, value));
            if ((int)b["CheckMode"] == 2) return reply;
            o.Id = (++lastOrderNo).ToString("D8", Inv);
            orders.Add(o);
            if (o.IsMarket) Execute(o);
            return reply;
        }

        /// <summary>Whether a quantity is off the symbol's trading unit (100 shares a stock, else 1).</summary>
        static bool OffUnit(Sym s, decimal qty) => qty % (s.IsStock ? 100 : 1) != 0;

        static JObject OffUnitRefusal(Sym s) =>
            new JObject { ["Result"] = "1", ["Message"] = "数量は売買単位(" + (s.IsStock ? "100株" : "1枚") + ")の整数倍で指定してください。" };

        /// <summary>
        /// The commission of a trade (tax included) on the account's internet course (SetAccountCommission's
        /// CommissionTradeType 0; made-up rates): 標準コース 0.1% of the value, at least 100 and at most
        /// 1,000 円; 定額コース none up to 1,000,000 円, else 1,000 円.
        /// </summary>
        decimal CommissionOf(decimal value) =>
            (kept.TryGetValue("Commission0", out var c) ? (int)c["CourseCode"] : 1) == 2 ? (value <= 1000000 ? 0 : 1000) : Math.Min(1000, Math.Max(100, Math.Round(value * 0.001m)));

        /// <summary>A reply the order, replace and cancel parsers read as accepted (Result "0", ResultMessage).</summary>
        static JObject Accepted(JObject rows) => new JObject { ["Result"] = "0", ["ResultMessage"] = rows };

        /// <summary>
        /// The confirm step's rows (OrderUtil.resMsgParser): the order's condition by row
        /// (OrderConditionWithTrigger, the rows of OrderUtil.confirmRowKeys) and the estimates, as
        /// display text: the app adds the price unit to ExecutionValue only, the others carry theirs.
        /// </summary>
        JObject ConfirmRows(Sym s, JObject b, string price, decimal qty, decimal value) => new JObject
        {
            ["OrderConditionWithTrigger"] = new JObject
            {
                ["Symbol"] = s.Name + " (" + s.Code + ")",
                ["Exchange"] = ExchangeName(s.Exchange),
                ["CashMargin"] = (int?)b["CashMargin"] == 2 ? "信用新規" : (int?)b["CashMargin"] == 3 ? "信用返済" : "現物",
                ["MarginTradeType"] = (int?)b["MarginTradeType"] > 0 ? "制度" : "-",
                ["Side"] = (string)b["Side"] == "2" ? "買" : "売",
                ["Qty"] = qty.ToString("#,0", Inv),
                ["QtyUnit"] = s.IsStock ? "株" : "枚",
                ["OrdCondition"] = price,
                ["ExpireDay"] = DayText(b["ExpireDay"]),
                ["AccountType"] = (int?)b["AccountType"] == 2 ? "一般" : "特定",
                ["OrdPriceUnit"] = "円",
            },
            ["ExecutionValue"] = value.ToString("#,0", Inv),
            ["Commission"] = CommissionOf(value).ToString("#,0", Inv) + "円",
            // A buy pays the value and the commission; a sell receives the value less it.
            ["DeliveryValue"] = (value + CommissionOf(value) * ((string)b["Side"] == "2" ? 1 : -1)).ToString("#,0", Inv) + "円",
        };

        void Execute(Order o)
        {
            o.ExecPrice = PriceNow(o.Sym);
            o.ExecQty = o.Qty;
            o.State = 2;
            o.Updated = DateTime.Now;
            decimal value = o.ExecPrice * o.Qty;
            o.Commission = CommissionOf(value);
            cash -= o.Commission;
            bool opens = o.CashMargin == 2 || (o.CashMargin == 1 && o.Side == 2);
            if (opens)
            {
                if (o.CashMargin == 1) cash -= value;
                positions.Add(new Position
                {
                    Id = (++lastPositionNo).ToString("D8", Inv), Sym = o.Sym, Side = o.Side, CashMargin = o.CashMargin,
                    AccountType = (int?)o.Sent["AccountType"] ?? 4, MarginTradeType = (int?)o.Sent["MarginTradeType"] ?? 0,
                    Qty = o.Qty, Price = o.ExecPrice, Opened = o.Updated,
                });
                return;
            }
            // A settlement: the positions named (ClosePositions: HoldID and Qty), else the oldest of the symbol, are closed.
            var named = ((o.Sent["ClosePositions"] as JArray) ?? new JArray()).ToDictionary(c => (string)c["HoldID"], c => (decimal)c["Qty"]);
            decimal left = o.Qty;
            foreach (var p in positions.Where(p => p.Sym == o.Sym && p.Side != o.Side && (named.Count == 0 || named.ContainsKey(p.Id))).ToList())
            {
                decimal n = Math.Min(left, named.Count == 0 ? p.Qty : Math.Min(p.Qty, named[p.Id]));
                p.Qty -= n;
                left -= n;
                decimal gain = n * (o.ExecPrice - p.Price) * (p.Side == 2 ? 1 : -1);
                o.Gain += gain;
                cash += p.CashMargin == 1 ? n * o.ExecPrice : gain;
                if (p.Qty == 0) positions.Remove(p);
                if (left == 0) break;
            }
        }

        static JObject OrderRow(Order o) => new JObject
        {
            ["ID"] = o.Id,
            ["Symbol"] = o.Sym.Code, ["Exchange"] = o.Sym.Exchange, ["SecurityType"] = o.Sym.SecT, ["SymbolName"] = o.Sym.Name,
            ["SymbolCode"] = o.Sym.Code, ["State"] = o.State, ["StateText"] = o.State == 1 ? "注文中" : o.State == 2 ? "約定" : "取消",
            ["IsActive"] = o.State == 1,
            ["Side"] = o.Side, ["SideText"] = o.Side == 2 ? "買" : "売", ["CashMargin"] = o.CashMargin,
            ["AccountType"] = o.Sent["AccountType"], ["MarginTradeType"] = o.Sent["MarginTradeType"],
            ["Commodity"] = o.CashMargin == 1 ? 1 : 2, ["ExchangeName"] = ExchangeName(o.Sym.Exchange),
            ["OrderQty"] = o.Qty, ["CumQty"] = o.ExecQty, ["Price"] = o.IsMarket ? 0 : o.Price, ["OrderPriceUnit"] = "円",
            ["CalculatedPrice"] = PriceNow(o.Sym), ["UpdateDateTime"] = Stamp(o.Updated), ["ExpireDay"] = o.Sent["ExpireDay"],
            ["Note"] = "",
            // The simple mode's order cells (SimpleOrderListCellView, SimpleOrderListCellVM): the
            // amount, the trading unit the quantity is shown in, whether a tap may cancel.
            ["EzTradingValue"] = (o.State == 2 ? o.ExecPrice : o.IsMarket ? PriceNow(o.Sym) : o.Price) * o.Qty,
            ["TradingUnit"] = o.Sym.IsStock ? 100 : 1, ["CanCancelOrder"] = o.State == 1,
        };

        /// <summary>The consumption tax within a commission (10%).</summary>
        static decimal TaxIn(decimal commission) => Math.Round(commission * 10m / 110m);

        static JObject OrderDetail(Order o)
        {
            var d = OrderRow(o);
            d["Commodity"] = o.CashMargin == 1 ? 1 : 2;
            d["PriceUnitName"] = "円";
            d["QtyUnitName"] = o.Sym.IsStock ? "株" : "枚";
            d["NumberOfDecimals"] = o.Sym.Decimals;
            d["CanReplaceOrder"] = o.State == 1;
            d["CanCancelOrder"] = o.State == 1;
            d["ExecutionList"] = new JArray(o.ExecQty == 0 ? new JObject[0] : new[] { new JObject
            {
                ["ExecutionDay"] = Day(o.Updated), ["Price"] = o.ExecPrice, ["Qty"] = o.ExecQty,
                ["TotalPrice"] = o.ExecPrice * o.ExecQty, ["Commission"] = o.Commission - TaxIn(o.Commission), ["CommissionTax"] = TaxIn(o.Commission),
            } });
            return d;
        }

        /// <summary>
        /// The order the replace panel changes (RepUtil.repInfoParser): under ReplaceContents the
        /// symbol (as the order panel's), the order's terms and its replace pattern (E0001: price
        /// and quantity may change).
        /// </summary>
        JObject ReplacePanel(Order o)
        {
            var c = (JObject)OrderPanel(new JObject { ["Symbol"] = o.Sym.Code, ["SecurityType"] = o.Sym.SecT, ["Exchange"] = o.Sym.Exchange })["Symbol"];
            c["ExchangeName"] = ExchangeName(o.Sym.Exchange);
            c["ExpireDayCaption"] = DayText(o.Sent["ExpireDay"]);
            c["Side"] = o.Side.ToString(Inv);
            c["OrderConditionText"] = o.IsMarket ? "成行" : "指値";
            c["OrderConditionWithTrigger"] = null;
            c["OrdType"] = o.Sent["OrdType"];
            c["PriceType"] = o.Sent["PriceType"];
            c["CashMargin"] = o.CashMargin;
            c["OrderPrice"] = o.Price;
            c["Qty"] = o.Qty;
            c["ReplacePattern"] = "E0001";
            return new JObject { ["Result"] = 0, ["ReplaceContents"] = c };
        }

        /// <summary>A replace (OrderUtil.repToJson): the new price and quantity, once not a check.</summary>
        JObject Replace(JObject b)
        {
            var o = OrderOf((string)b["OrderId"]);
            if (o == null || o.State != 1) return new JObject { ["Result"] = "1", ["Message"] = "訂正できる注文がありません。" };
            decimal price = (decimal?)b["Price"] ?? o.Price, qty = (decimal?)b["Qty"] ?? o.Qty;
            if (OffUnit(o.Sym, qty)) return OffUnitRefusal(o.Sym);
            if ((int)b["CheckMode"] == 1)
            {
                o.Price = price;
                o.Qty = qty;
                o.Updated = DateTime.Now;
            }
            return Accepted(ConfirmRows(o.Sym, o.Sent, price.ToString("#,0.####", Inv) + "円", qty, price * qty));
        }

        /// <summary>A cancel (OrderUtil.cancelToJson): the order's state is cancelled, once not a check.</summary>
        JObject Cancel(JObject b)
        {
            var o = OrderOf((string)b["OrderId"]);
            if (o == null || o.State != 1) return new JObject { ["Result"] = "1", ["Message"] = "取消できる注文がありません。" };
            if ((int)b["CheckMode"] == 1)
            {
                o.State = 3;
                o.Updated = DateTime.Now;
            }
            return Accepted(ConfirmRows(o.Sym, o.Sent, o.IsMarket ? "成行" : o.Price.ToString("#,0.####", Inv) + "円", o.Qty, o.Price * o.Qty));
        }

        JObject PositionRow(Position p)
        {
            // HoldQty: what the working orders that settle the symbol's positions hold back.
            decimal held = orders.Where(o => o.State == 1 && o.Sym == p.Sym && o.Side != p.Side && o.CashMargin == (p.CashMargin == 1 ? 1 : 3)).Sum(o => o.Qty);
            decimal now = PriceNow(p.Sym), pl = (now - p.Price) * p.Qty * (p.Side == 2 ? 1 : -1);
            return new JObject
            {
                ["ID"] = p.Id, ["Commodity"] = p.CashMargin == 1 ? 1 : 2,
                ["Symbol"] = p.Sym.Code, ["Exchange"] = p.Sym.Exchange, ["SecurityType"] = p.Sym.SecT,
                ["SymbolCode"] = p.Sym.Code, ["SymbolName"] = p.Sym.Name, ["SymbolForDisp"] = p.Sym.Code, ["ExchangeName"] = ExchangeName(p.Sym.Exchange), ["NumberOfDecimals"] = p.Sym.Decimals,
                ["Side"] = p.Side, ["AccountType"] = p.AccountType, ["MarginTradeType"] = p.MarginTradeType,
                ["LeavesQty"] = p.Qty, ["HoldQty"] = Math.Min(p.Qty, held), ["TradingUnit"] = p.Sym.IsStock ? 100 : 1,
                ["PositionPrice"] = p.Price, ["CalculatedPrice"] = now, ["PositionValue"] = p.Price * p.Qty, ["MarketValue"] = now * p.Qty,
                ["ProfitOrLoss"] = pl, ["ProfifOrLossPercent"] = Math.Round(pl * 100m / (p.Price * p.Qty), 2),
                ["ExecutionDay"] = Day(p.Opened),
            };
        }

        IEnumerable<Position> PositionsOf(NameValueCollection q)
        {
            int commodity = int.TryParse(q["Commodity"], out int c) ? c : 1;
            return positions.Where(p => (p.CashMargin == 1 ? 1 : 2) == commodity
                && (q["Symbol"] == null || p.Sym.Code == q["Symbol"]) && (q["Side"] == null || p.Side.ToString(Inv) == q["Side"]));
        }

        /// <summary>
        /// The positions summed by symbol, account type, side and margin term (the order panel's
        /// PositionSummary, one row a kind, and the position list): the quantity, the total value
        /// (TotalPositionValue), the average price and the P/L (and its %) of the lots: the market value less the total value.
        /// </summary>
        IEnumerable<JObject> Sums(IEnumerable<Position> ps) =>
            ps.GroupBy(p => (p.Sym, p.CashMargin, p.AccountType, p.Side, p.MarginTradeType)).Select(g =>
            {
                decimal qty = g.Sum(p => p.Qty), value = g.Sum(p => p.Price * p.Qty);
                var r = PositionRow(new Position
                {
                    Id = g.First().Id, Sym = g.Key.Sym, CashMargin = g.Key.CashMargin, AccountType = g.Key.AccountType, Side = g.Key.Side,
                    MarginTradeType = g.Key.MarginTradeType, Qty = qty, Price = Math.Round(value / qty, 2), Opened = g.First().Opened,
                });
                r["TotalPositionValue"] = r["PositionValue"] = value;
                decimal pl = ((decimal)r["MarketValue"] - value) * (g.Key.Side == 2 ? 1 : -1);
                r["ProfitOrLoss"] = pl;
                r["ProfifOrLossPercent"] = Math.Round(pl * 100m / value, 2);
                return r;
            });

        /// <summary>The positions of a commodity (PositionListViewModel.convF): rows and the totals.</summary>
        JObject PositionSummary(NameValueCollection q)
        {
            var rows = Sums(PositionsOf(q)).ToList();
            decimal pl = rows.Sum(r => (decimal)r["ProfitOrLoss"]), value = rows.Sum(r => (decimal)r["MarketValue"]);
            // The P/L rate of the total: the P/L against what the positions cost.
            decimal rate = rows.Count == 0 ? 0 : Math.Round(pl * 100m / rows.Sum(r => (decimal)r["TotalPositionValue"]), 2);
            return new JObject
            {
                // Message: a text shown instead of the list (none: null).
                ["Result"] = 0, ["Message"] = null, ["ResultList"] = new JArray(rows),
                ["StockTotalMarketValue"] = value, ["StockTotalPol"] = pl, ["StockTotalPolPercent"] = rate, ["JPStockTotalPol"] = pl,
                ["TotalMarginBuyValue"] = rows.Where(r => (int)r["Side"] == 2).Sum(r => (decimal)r["MarketValue"]),
                ["TotalMarginSellValue"] = rows.Where(r => (int)r["Side"] == 1).Sum(r => (decimal)r["MarketValue"]),
                ["MarginTotalPol"] = pl, ["MarginTotalPolPercent"] = rate,
            };
        }

        /// <summary>
        /// One symbol's positions of a side (the position detail's GetPosition, BasePositionDetailListViewModel):
        /// under PositionList one row each, with its P/L rate and its Expenses (Name, Value): a margin
        /// position's interest (2.8% a year; 1.1% lending fee for a sell) for the days held, at least one,
        /// and its due day (ExpireDay).
        /// </summary>
        JObject PositionDetail(NameValueCollection q) => new JObject
        {
            ["Result"] = 0,
            ["PositionList"] = new JArray(PositionsOf(q).Select(p =>
            {
                var r = PositionRow(p);
                r["ProfitOrLossPercent"] = r["ProfifOrLossPercent"];
                r["ExpireDay"] = p.CashMargin == 1 ? "" : Day(p.Opened.AddMonths(6));   // 制度信用: six months
                decimal days = Math.Max(1, (DateTime.Today - p.Opened.Date).Days);
                r["Expenses"] = new JArray(p.CashMargin == 1 ? new JObject[0] : new[] { new JObject
                {
                    ["Name"] = p.Side == 2 ? "買方金利" : "貸株料",
                    ["Value"] = Math.Round(p.Price * p.Qty * (p.Side == 2 ? 0.028m : 0.011m) * days / 365m).ToString("#,0", Inv),
                } });
                return r;
            })),
        };

        /// <summary>Rows of {Name, Value, Unit}, as the account screens list their figures.</summary>
        static JArray Rows(params (string name, decimal value, string unit)[] rows) =>
            new JArray(rows.Select(r => new JObject { ["Name"] = r.name, ["Value"] = r.value.ToString("#,0", Inv), ["Unit"] = r.unit }));

        decimal StockValue => positions.Where(p => p.CashMargin == 1).Sum(p => PriceNow(p.Sym) * p.Qty);
        /// <summary>Margin buying power: three times the free cash, less the open margin positions' value and the working new margin orders'.</summary>
        decimal MarginPower => (cash - Reserved) * 3 - positions.Where(p => p.CashMargin != 1).Sum(p => p.Price * p.Qty)
            - orders.Where(o => o.State == 1 && o.CashMargin == 2).Sum(o => o.Price * o.Qty);
        decimal Reserved => orders.Where(o => o.State == 1 && o.Side == 2 && o.CashMargin == 1).Sum(o => o.Price * o.Qty);

        /// <summary>The asset summary (AccountAssetSummaryVM.convF): Asset's sections and the shortage flag.</summary>
        JObject AssetSummary() => new JObject
        {
            ["Result"] = 0,
            ["Asset"] = new JObject
            {
                // Its first row's Value is the day the figures stand at (the screen adds 未受渡分含む).
                ["ReceivedAsset"] = new JArray(new[] { new JObject { ["Name"] = "受渡日", ["Value"] = DateTime.Today.AddDays(2).ToString("MM/dd", Inv), ["Unit"] = "" } }
                    .Concat(Rows(("預り資産合計", cash + StockValue, "円"), ("現金残高", cash, "円"), ("株式評価額", StockValue, "円")))),
                ["RealTimeTradableWallet"] = Rows(("現物買付可能額", cash - Reserved, "円"), ("信用新規建余力", MarginPower, "円")),
                ["RealTimeMarginRate"] = new JArray(),
                ["SubstituteInfo"] = new JArray(),
                ["ShortageFlg"] = false,
            },
            ["Shortage"] = new JArray(),
        };

        /// <summary>The home screen's holdings (HomePositionListViewModel.convF): the cash and margin positions,
        /// their P/L totals and the wallet rows (ID, Name, Value, Unit) it picks by ID.</summary>
        JObject HomePositions()
        {
            JArray Rows(IEnumerable<Position> ps) => new JArray(ps.Select(PositionRow));
            var stock = Rows(positions.Where(p => p.CashMargin == 1));
            var margin = Rows(positions.Where(p => p.CashMargin != 1));
            decimal stockPl = stock.Sum(r => (decimal)r["ProfitOrLoss"]), marginPl = margin.Sum(r => (decimal)r["ProfitOrLoss"]);
            JArray Wallet(string id, string name, decimal value) =>
                new JArray(new JObject { ["ID"] = id, ["Name"] = name, ["Value"] = value.ToString("#,0", Inv), ["Unit"] = "円" });
            return new JObject
            {
                ["Result"] = 0, ["StockPosition"] = stock, ["MarginPosition"] = margin,
                ["WalletList"] = new JObject
                {
                    ["Stock"] = Wallet("StockTradableMoney", "現物買付可能額", cash - Reserved),
                    ["Margin"] = Wallet("MarginTradableMoney", "信用新規建余力", MarginPower),
                    ["Other"] = Wallet("WithdrawableMoney", "出金可能額", cash - Reserved),
                },
                ["StockTotalPol"] = stockPl, ["MarginTotalPol"] = marginPl, ["GrandTotalPol"] = stockPl + marginPl,
            };
        }

        /// <summary>Buying power (CapacityViewModel.convF): WalletList's rows per section and the shortage flags.</summary>
        JObject Wallet() => new JObject
        {
            ["Result"] = 0,
            ["WalletList"] = new JObject { ["AssetStock"] = Rows(("現物買付可能額", cash - Reserved, "円"), ("出金可能額", cash - Reserved, "円")) },
            ["Shortage"] = false,
        };

        /// <summary>Settled sells of cash stock and closed margin trades, with their gain (the P/L screens' rows).</summary>
        IEnumerable<Order> SettledSells => orders.Where(o => o.State == 2 && (o.CashMargin == 1 && o.Side == 1 || o.CashMargin == 3));

        /// <summary>The specified account's P/L report (AccountPLVM.convF): this year (TMinus0) and last (TMinus1).</summary>
        JObject ProfitAndLoss()
        {
            decimal gain = SettledSells.Sum(o => o.Gain), sold = SettledSells.Sum(o => o.ExecPrice * o.Qty);
            JObject Year(decimal g, decimal v) => new JObject
            {
                ["CapitalGainInfo"] = Rows(("譲渡益", Math.Max(g, 0), "円"), ("譲渡損", Math.Max(-g, 0), "円"), ("譲渡金額", v, "円")),
                ["DividendInfo"] = Rows(("配当等", 0, "円")),
                ["TotalInfo"] = Rows(("損益合計", g, "円")),
            };
            return new JObject
            {
                ["Result"] = 0,
                ["SpecificAccountPLReport"] = new JObject
                {
                    ["WithholdingFlg"] = true, ["DividendFlg"] = false, ["DividendDay"] = "",
                    ["CreationDay"] = DateTime.Today.ToString("yyyy/MM/dd", Inv),
                    ["YearTMinus1"] = (DateTime.Today.Year - 1).ToString(Inv), ["YearTMinus0"] = DateTime.Today.Year.ToString(Inv),
                    ["TotalPLValue"] = gain.ToString("#,0", Inv),
                    ["TMinus1"] = Year(0, 0), ["TMinus0"] = Year(gain, sold),
                },
            };
        }

        /// <summary>The P/L detail (AccountPLDetailVM): one row per settled sell from DayFrom to DayTo (yyyyMMdd, the
        /// かんたん mode's year and month) or inside the span DayBefore names (SpanType: 1 前日 (from yesterday), 2 1週間,
        /// 3 今月, 4 先月, 5 今年, 6 昨年; none: all), and the totals.</summary>
        JObject ProfitAndLossDetail(NameValueCollection q)
        {
            DateTime today = DateTime.Today, month = new DateTime(today.Year, today.Month, 1), year = new DateTime(today.Year, 1, 1);
            var (from, to) = q["DayFrom"] != null ? (DateTime.ParseExact(q["DayFrom"], "yyyyMMdd", Inv), DateTime.ParseExact(q["DayTo"], "yyyyMMdd", Inv)) : q["DayBefore"] switch
            {
                "1" => (today.AddDays(-1), today), "2" => (today.AddDays(-7), today), "3" => (month, today),
                "4" => (month.AddMonths(-1), month.AddDays(-1)), "5" => (year, today),
                "6" => (year.AddYears(-1), year.AddDays(-1)), _ => (DateTime.MinValue, today),
            };
            var rows = SettledSells.Where(o => o.Updated.Date >= from && o.Updated.Date <= to).Select(o => new JObject
            {
                ["SymbolCode"] = o.Sym.Code, ["SymbolName"] = o.Sym.Name, ["SecurityType"] = o.Sym.SecT, ["SecurityTypeText"] = "株式",
                ["Side"] = o.Side, ["TradeDetailCodeText"] = o.CashMargin == 3 ? "信用返済" : "売却", ["Qty"] = o.Qty, ["DelivDayText"] = o.Updated.ToString("yyyy/MM/dd", Inv),
                ["AcquisitionDayText"] = o.Ordered.ToString("yyyy/MM/dd", Inv), ["AcquisitionValue"] = o.ExecPrice * o.Qty - o.Gain,
                ["TransferValue"] = o.ExecPrice * o.Qty, ["CapitalGain"] = o.Gain, ["WithholdingText"] = "源泉徴収あり",
            }).ToList();
            return new JObject
            {
                ["Result"] = 0, ["ResultList"] = new JArray(rows),
                ["TotalQty"] = rows.Sum(r => (decimal)r["Qty"]).ToString(Inv),
                ["TotalCapitalGain"] = rows.Sum(r => (decimal)r["CapitalGain"]).ToString(Inv),
                ["TotalAcquisitionValue"] = rows.Sum(r => (decimal)r["AcquisitionValue"]).ToString(Inv),
                ["TotalTransferValue"] = rows.Sum(r => (decimal)r["TransferValue"]).ToString(Inv),
            };
        }

        /// <summary>
        /// The trade history (TradeHistoryVM): one row per executed order, delivered (two days after the
        /// execution) from DayFrom to DayTo (yyyy/MM/dd) when given, of the Symbol (code or name) and Side sent.
        /// </summary>
        JObject TradeHistory(NameValueCollection q) => new JObject
        {
            ["Result"] = 0,
            ["ResultList"] = new JArray(orders.Where(o => o.State == 2 && (q["DayFrom"] == null || string.CompareOrdinal(DelivDay(o), q["DayFrom"]) >= 0)
                && (q["DayTo"] == null || string.CompareOrdinal(DelivDay(o), q["DayTo"]) <= 0)
                && (q["Symbol"] == null || o.Sym.Code.Contains(q["Symbol"]) || o.Sym.Name.Contains(q["Symbol"]))
                && (q["Side"] == null || o.Side.ToString(Inv) == q["Side"])).Select(o => new JObject
            {
                ["SymbolCode"] = o.Sym.Code, ["SymbolName"] = o.Sym.Name, ["SecurityType"] = o.Sym.SecT, ["SecurityTypeText"] = "株式",
                ["Side"] = o.Side, ["SideText"] = o.Side == 2 ? "買" : "売", ["TradeSummaryCodeText"] = o.CashMargin == 1 ? "現物" : "信用",
                ["AccountTypeText"] = (int?)o.Sent["AccountType"] == 2 ? "一般" : "特定",
                ["ExecutionDayText"] = o.Updated.ToString("yyyy/MM/dd", Inv), ["DelivDayText"] = DelivDay(o),
                ["Qty"] = o.Qty, ["QtyUnit"] = "株", ["Price"] = o.ExecPrice, ["PriceUnit"] = "円",
                ["DeliveryValue"] = (o.ExecPrice * o.Qty * (o.Side == 2 ? -1 : 1)) - o.Commission, ["DeliveryValueUnit"] = "円", ["TotalCommission"] = o.Commission,
            })),
        };

        static string DelivDay(Order o) => o.Updated.AddDays(2).ToString("yyyy/MM/dd", Inv);

        /// <summary>The commission courses (AccountCommissionSettingVM's comListParser, AccountCommissionVM's rows).</summary>
        static readonly (int type, int code, string name)[] Courses = { (0, 1, "標準コース"), (0, 2, "定額コース"), (1, 1, "電話標準コース") };

        JObject Commission(string name, JObject b)
        {
            if (name == "SetAccountCommission")
            {
                // {"TypeCourseList": [{CommissionTradeType, CourseCode}]}: the chosen course per trade type.
                foreach (var c in (JArray)b["TypeCourseList"] ?? new JArray())
                    kept["Commission" + (int)c["CommissionTradeType"]] = (JObject)c;
                return Ok();
            }
            var list = name == "GetCommissionCourseList" ? Courses
                : Courses.Where(c => c.code == (kept.TryGetValue("Commission" + c.type, out var k) ? (int)k["CourseCode"] : 1)).ToArray();
            return new JObject
            {
                ["Result"] = 0, ["ResultCode"] = "0", ["Message"] = "",
                ["ResultList"] = new JArray(list.Select(c => new JObject
                {
                    ["CommissionType"] = c.type, ["CourseCode"] = c.code, ["CourseName"] = c.name,
                    ["Title"] = c.type == 0 ? "インターネット取引" : "電話取引", ["CommissionRateName"] = c.name,
                    ["ApplyFrom"] = Day(DateTime.Today), ["ApplyFromDisplayName"] = "適用開始日", ["ApplyTo"] = "", ["ApplyToDisplayName"] = "",
                })),
                ["CampaignList"] = new JArray(),
            };
        }

        /// <summary>The notices (InformationViewModel, InformationDetailVM, InfoList's unread count): three plain
        /// rows of the list asked (NotifyContentsType 0 all, 1 the account's own), less the read ones when asked.</summary>
        JObject Notices(NameValueCollection q)
        {
            string type = q["NotifyContentsType"] == "1" ? "1" : "0";
            var rows = Enumerable.Range(1, 3).Select(i => new JObject
            {
                ["ID"] = type + i, ["Title"] = (type == "1" ? "お客様へのお知らせ " : "お知らせ ") + i,
                ["Contents"] = "見本のお知らせです (" + type + i + ")", ["Priority"] = i == 1 ? 1 : 0,
                ["ImportantFlg"] = i == 1, ["StartDateTime"] = Stamp(DateTime.Today.AddDays(-i)), ["ShowDateFrom"] = Stamp(DateTime.Today.AddDays(-i)),
                ["ApplyDateTo"] = Stamp(DateTime.Today.AddDays(30 - i)),
                ["IsRead"] = readNotices.ContainsKey(type + i), ["ReadTime"] = readNotices.TryGetValue(type + i, out var t) ? Stamp(t) : "",
            }).Where(r => !((q["_where"] ?? "").Contains("IsRead=false") && (bool)r["IsRead"])).ToList();
            return new JObject { ["Result"] = 0, ["TotalCount"] = rows.Count, ["ResultList"] = new JArray(rows) };
        }

        /// <summary>The odd lots (SLTOUListVM, SLTOUConfirmVM): per symbol and account type, the cash holding's
        /// shares below a trading unit of 100, to be bought back at today's price; State 12 while a
        /// buy-back may be asked, 13 once asked (KaitoriSeikyu). Orders are in trading units, so
        /// the odd lots are those the account holds from before the run (EarlierOddLots).</summary>
        JObject OddLots() => new JObject
        {
            ["Result"] = 0,
            ["ResultList"] = new JArray(positions.Where(p => p.CashMargin == 1 && p.Sym.IsStock).Concat(EarlierOddLots).GroupBy(p => (p.Sym, p.AccountType))
                .Select(g => (g.Key.Sym, g.Key.AccountType, odd: g.Sum(p => p.Qty) % 100)).Where(l => l.odd > 0).Select(l =>
                {
                    bool asked = kept.ContainsKey("Kaitori@" + l.Sym.Code + "@" + l.AccountType);
                    decimal price = PriceNow(l.Sym);
                    return new JObject
                    {
                        ["Symbol"] = l.Sym.Code, ["SymbolName"] = l.Sym.Name, ["AccountType"] = l.AccountType.ToString(Inv),
                        ["AccountTypeText"] = l.AccountType == 2 ? "一般" : "特定", ["OddQty"] = l.odd,
                        ["KaitoriFlag"] = !asked, ["State"] = asked ? 13 : 12, ["StateText"] = asked ? "受付済" : "請求可",
                        ["KaitoriDay"] = Day(DateTime.Today.AddDays(1)), ["KaitoriPrice"] = price, ["KaitoriValue"] = Math.Floor(price * l.odd),
                        ["UpdateDay"] = Day(DateTime.Today),
                    };
                })),
        };

        /// <summary>The account's odd lot from before the run (made up: 30 shares of 9903 in 特定, left by a split).</summary>
        static IEnumerable<Position> EarlierOddLots => new[] { new Position { Sym = FindSymbol("9903"), CashMargin = 1, AccountType = 4, Side = 2, Qty = 30 } };

        /// <summary>The swap calendar (SwapCalendarVM): the months it may show and no rows.</summary>
        static JObject SwapCalendar(NameValueCollection q) => new JObject
        {
            ["Result"] = 0,
            ["YearMonthMin"] = DateTime.Today.AddMonths(-2).ToString("yyyyMM", Inv),
            ["YearMonthMax"] = DateTime.Today.ToString("yyyyMM", Inv),
            ["ResultList"] = new JArray(),
        };
    }
}
