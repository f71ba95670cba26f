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
            public decimal Price, Qty, ExecPrice, ExecQty;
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
        int lastOrderNo, lastPositionNo;

        static string Day(DateTime t) => t.ToString("yyyyMMdd", Inv);
        static string Stamp(DateTime t) => t.ToString("yyyyMMddHHmmss", Inv);
        static decimal PriceNow(Sym s) => QuoteOf(s, DateTime.Now).Price;

        /// <summary>The reply to an account request named name, or null when it is not one.</summary>
        string AccountReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            JObject b = body == null ? new JObject() : JObject.Parse(body);
            lock (orders)
                switch (name)
                {
                    case "OrderPanel":
                        return OrderPanel(b).ToString();
                    case "SendOrder":
                        return SendOrder(b).ToString();
                    case "GetOrder":
                        // The order list (OrderListViewModel.convF): Result 0, TotalCount, the rows.
                        return new JObject { ["Result"] = 0, ["TotalCount"] = orders.Count, ["ResultList"] = new JArray(orders.Select(OrderRow)) }.ToString();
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
                    case "GetPositionSummary":
                        return PositionSummary(q).ToString();
                    case "GetPosition":
                        return PositionDetail(q).ToString();
                    default:
                        return null;
                }
        }

        static string NoOrder() => new JObject { ["Result"] = 1, ["Message"] = "該当する注文がありません。" }.ToString();

        Order OrderOf(string id) => orders.FirstOrDefault(o => o.Id == id);

        /// <summary>The order panel's symbol, expiry days and the account's buying power (OPanelUtil.initParser).</summary>
        JObject OrderPanel(JObject b)
        {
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
                    ["TickSizeGroup"] = "1", ["OrderPriceUnit"] = "円", ["QtyUnitName"] = s.IsStock ? "株" : "枚", ["ControlUnit"] = 1,
                    ["ExchangeDivisions"] = new JArray(new JObject { ["Exchange"] = s.Exchange, ["Name"] = "東証" }),
                },
                ["ExpireList"] = new JArray(Enumerable.Range(0, 5).Select(i => new JObject
                    { ["Caption"] = DateTime.Today.AddDays(i).ToString("MM/dd", Inv), ["ExpireDay"] = Day(DateTime.Today.AddDays(i)), ["IsDefault"] = i == 0 })),
                ["Asset"] = new JArray(new JObject { ["Name"] = "現物買付可能額", ["Value"] = cash.ToString(Inv), ["Unit"] = "円" }),
                // The account's positions of the symbol, which a sell or a closing order settles.
                ["PositionSummary"] = new JArray(positions.Where(p => p.Sym == s).Select(PositionRow)),
            };
        }

        /// <summary>
        /// An order (OrderUtil.oResParser): the check (CheckMode 2) answers the confirm rows; the
        /// order itself (CheckMode 1) is kept with a fresh number, and a market order executes.
        /// </summary>
        JObject SendOrder(JObject b)
        {
            var s = FindSymbol((string)b["Symbol"], (int?)b["SecurityType"], (int?)b["Exchange"]);
            if (s == null) return new JObject { ["Result"] = "1", ["Message"] = "銘柄がありません。" };
            var o = new Order { Sent = b, Sym = s, Qty = (decimal)b["Qty"], Price = (decimal)b["Price"], State = 1, Ordered = DateTime.Now, Updated = DateTime.Now };
            decimal value = (o.IsMarket ? PriceNow(s) : o.Price) * o.Qty;
            var reply = Accepted(ConfirmRows(s, b, o.IsMarket ? "成行" : o.Price.ToString("#,0.####", Inv) + "円", o.Qty, value));
            if ((int)b["CheckMode"] == 2) return reply;
            o.Id = (++lastOrderNo).ToString("D8", Inv);
            orders.Add(o);
            if (o.IsMarket) Execute(o);
            ((JObject)reply["ResultMessage"])["OrderId"] = o.Id;
            return reply;
        }

        /// <summary>A reply the order, replace and cancel parsers read as accepted (Result "0", ResultMessage).</summary>
        static JObject Accepted(JObject rows) => new JObject { ["Result"] = "0", ["ResultMessage"] = rows };

        /// <summary>
        /// The confirm step's rows (OrderUtil.resMsgParser): the order's condition by row
        /// (OrderConditionWithTrigger, the rows of OrderUtil.confirmRowKeys) and the estimates.
        /// </summary>
        static JObject ConfirmRows(Sym s, JObject b, string price, decimal qty, decimal value) => new JObject
        {
            ["OrderConditionWithTrigger"] = new JObject
            {
                ["Symbol"] = s.Name + " (" + s.Code + ")",
                ["Exchange"] = "東証",
                ["CashMargin"] = (int?)b["CashMargin"] == 2 ? "信用新規" : (int?)b["CashMargin"] == 3 ? "信用返済" : "現物",
                ["MarginTradeType"] = (int?)b["MarginTradeType"] > 0 ? "制度" : "-",
                ["Side"] = (string)b["Side"] == "2" ? "買" : "売",
                ["Qty"] = qty.ToString("#,0", Inv),
                ["OrdCondition"] = price,
                ["ExpireDay"] = (string)b["ExpireDay"] ?? "",
                ["AccountType"] = (int?)b["AccountType"] == 2 ? "一般" : "特定",
                ["OrdPriceUnit"] = "円",
            },
            ["ExecutionValue"] = value.ToString("#,0", Inv),
            ["Commission"] = "0",
            ["DeliveryValue"] = value.ToString("#,0", Inv),
        };

        void Execute(Order o)
        {
            o.ExecPrice = PriceNow(o.Sym);
            o.ExecQty = o.Qty;
            o.State = 2;
            o.Updated = DateTime.Now;
            decimal value = o.ExecPrice * o.Qty;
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
            // A settlement: the oldest positions of the symbol (or the ones named) are closed.
            decimal left = o.Qty;
            foreach (var p in positions.Where(p => p.Sym == o.Sym && p.Side != o.Side).ToList())
            {
                decimal n = Math.Min(left, p.Qty);
                p.Qty -= n;
                left -= n;
                cash += p.CashMargin == 1 ? n * o.ExecPrice : n * (o.ExecPrice - p.Price) * (p.Side == 2 ? 1 : -1);
                if (p.Qty == 0) positions.Remove(p);
                if (left == 0) break;
            }
        }

        static JObject OrderRow(Order o) => new JObject
        {
            ["OrderId"] = o.Id,
            ["Symbol"] = o.Sym.Code, ["Exchange"] = o.Sym.Exchange, ["SecurityType"] = o.Sym.SecT, ["SymbolName"] = o.Sym.Name,
            ["SymbolCode"] = o.Sym.Code, ["State"] = o.State, ["StateText"] = o.State == 1 ? "注文中" : o.State == 2 ? "約定" : "取消",
            ["IsActive"] = o.State == 1,
            ["Side"] = o.Side, ["SideText"] = o.Side == 2 ? "買" : "売", ["CashMargin"] = o.CashMargin,
            ["AccountType"] = o.Sent["AccountType"], ["MarginTradeType"] = o.Sent["MarginTradeType"],
            ["Commodity"] = o.CashMargin == 1 ? 1 : 2, ["ExchangeName"] = "東証",
            ["OrderQty"] = o.Qty, ["CumQty"] = o.ExecQty, ["Price"] = o.IsMarket ? 0 : o.Price, ["OrderPriceUnit"] = "円",
            ["CalculatedPrice"] = PriceNow(o.Sym), ["UpdateDateTime"] = Stamp(o.Updated), ["ExpireDay"] = o.Sent["ExpireDay"],
            ["Note"] = "",
        };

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
                ["TotalPrice"] = o.ExecPrice * o.ExecQty, ["Commission"] = 0, ["CommissionTax"] = 0,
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
            c["ExchangeName"] = "東証";
            c["ExpireDayCaption"] = (string)o.Sent["ExpireDay"];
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

        static JObject PositionRow(Position p)
        {
            decimal now = PriceNow(p.Sym), pl = (now - p.Price) * p.Qty * (p.Side == 2 ? 1 : -1);
            return new JObject
            {
                ["ID"] = p.Id, ["Commodity"] = p.CashMargin == 1 ? 1 : 2,
                ["Symbol"] = p.Sym.Code, ["Exchange"] = p.Sym.Exchange, ["SecurityType"] = p.Sym.SecT,
                ["SymbolName"] = p.Sym.Name, ["SymbolForDisp"] = p.Sym.Code, ["ExchangeName"] = "東証",
                ["Side"] = p.Side, ["AccountType"] = p.AccountType, ["MarginTradeType"] = p.MarginTradeType,
                ["LeavesQty"] = p.Qty, ["HoldQty"] = 0, ["TradingUnit"] = p.Sym.IsStock ? 100 : 1,
                ["PositionPrice"] = p.Price, ["CalculatedPrice"] = now, ["PositionValue"] = now * p.Qty,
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

        /// <summary>The positions of a commodity (PositionListViewModel.convF): rows and the totals.</summary>
        JObject PositionSummary(NameValueCollection q)
        {
            var rows = PositionsOf(q).Select(PositionRow).ToList();
            decimal pl = rows.Sum(r => (decimal)r["ProfitOrLoss"]), value = rows.Sum(r => (decimal)r["PositionValue"]);
            return new JObject
            {
                ["Result"] = 0, ["ResultList"] = new JArray(rows),
                ["StockTotalMarketValue"] = value, ["StockTotalPol"] = pl, ["JPStockTotalPol"] = pl,
                ["TotalMarginBuyValue"] = rows.Where(r => (int)r["Side"] == 2).Sum(r => (decimal)r["PositionValue"]),
                ["TotalMarginSellValue"] = rows.Where(r => (int)r["Side"] == 1).Sum(r => (decimal)r["PositionValue"]),
                ["MarginTotalPol"] = pl,
            };
        }

        /// <summary>One symbol's positions, one row each (the position detail's GetPosition).</summary>
        JObject PositionDetail(NameValueCollection q) =>
            new JObject { ["Result"] = 0, ["ResultList"] = new JArray(PositionsOf(q).Select(PositionRow)) };
    }
}
