// Stand-in for the trading server (see TradingServerStandIn.cs): its small made-up table of
// symbols (invented codes and names, no real company or market) and the quote computed from a
// symbol's base price and the time of day. The market and account requests take their symbols
// and prices from here.
using System;
using System.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>One symbol of the table: code, name, security type (SecT) and exchange as the
        /// app numbers them, the base price (the last close) and its number of decimals.</summary>
        public sealed class Sym
        {
            public readonly string Code, Name;
            public readonly int SecT, Exchange, Decimals;
            public readonly decimal Base;
            public Sym(string code, string name, int secT, int exchange, decimal basePrice, int decimals)
            {
                Code = code; Name = name; SecT = secT; Exchange = exchange; Base = basePrice; Decimals = decimals;
            }
            /// <summary>The app's ticket text for the symbol ("SecT@Code@Exchange").</summary>
            public string Ticket => SecT + "@" + Code + "@" + Exchange;
            public bool IsStock => SecT == 1;
        }

        /// <summary>A symbol's quote at one time: price, change from the base, change ratio (%), time; the day's open, high and low and their minutes.</summary>
        public sealed class Quote
        {
            public decimal Price, Change, Ratio, Open, High, Low;
            public DateTime Time, OpenTime, HighTime, LowTime;
        }

        /// <summary>The table: stocks on two exchanges, an index, a currency pair, a CFD, a future and a call and a put.</summary>
        public static readonly Sym[] Symbols =
        {
            new Sym("9901", "見本電機", 1, 1, 1250m, 0),
            new Sym("9902", "試作食品", 1, 1, 480m, 0),
            new Sym("9903", "架空商事", 1, 3, 2310m, 0),
            new Sym("1901", "見本総合指数", 0, 1, 15150.25m, 2),
            new Sym("XTS/JPY", "試験通貨/円", 12000, 400, 101.250m, 3),
            new Sym("MOCK50", "見本50指数CFD", 12001, 400, 15200.5m, 1),
            new Sym("F2712", "見本先物 27/12", 101, 23, 15180m, 0),
            new Sym("O2712C15000", "見本オプション 27/12 C15000", 103, 23, 420m, 0),
            new Sym("O2712P15000", "見本オプション 27/12 P15000", 103, 23, 380m, 0),
        };

        /// <summary>The symbol of a code (and, when given, security type and exchange; else a sector index of the code), or null.</summary>
        public static Sym FindSymbol(string code, int? secT = null, int? exchange = null)
            => Symbols.FirstOrDefault(s => s.Code == code && (secT == null || s.SecT == secT) && (exchange == null || s.Exchange == exchange))
               ?? Symbols.FirstOrDefault(s => s.Code == code) ?? SectorIndices.FirstOrDefault(s => s.Code == code);

        /// <summary>The symbol of a ticket text ("SecT@Code@Exchange"), or null.</summary>
        public static Sym FindTicket(string ticket)
        {
            var p = (ticket ?? "").Split('@');
            return p.Length == 3 && int.TryParse(p[0], out int t) && int.TryParse(p[2], out int e) ? FindSymbol(p[1], t, e) : FindSymbol(ticket);
        }

        /// <summary>The symbol's tick, the step of its prices and of its board's rows: for a whole price the one the sign-in's tick-size table (PriceRanges) gives for its base
        /// (its prices stay within 2% of it), as the order panel's price steps; else its last decimal's unit.</summary>
        public static decimal Tick(Sym s) => s.Decimals == 0 ? PriceRanges.Last(r => r.From <= s.Base).Tick : 1m / (decimal)Math.Pow(10, s.Decimals);

        /// <summary>The symbol's price in minute n (minutes since year 1, MinuteOf; the news' made-up steps too): the base moved by -2% to +2% in 0.2% steps
        /// (each rounded to the tick, so the price stays on the board's rows), at a phase of the code's length and last character (the three stocks a third of the cycle apart: one rises while another falls).</summary>
        public static decimal PriceAt(Sym s, int n)
            => s.Base + Math.Round(s.Base * 0.002m * ((((n + (s.Code.Length + s.Code[s.Code.Length - 1]) * 7 + s.SecT) % 21) + 21) % 21 - 10) / Tick(s)) * Tick(s);

        /// <summary>The minute of time t, PriceAt's n.</summary>
        public static int MinuteOf(DateTime t) => (int)(t.Ticks / TimeSpan.TicksPerMinute);

        /// <summary>The bar of the minutes first to last: the first's price, the highest and lowest, the last's
        /// (the prices repeat every 21 minutes, so 21 of them hold a longer span's range).</summary>
        public static (decimal Open, decimal High, decimal Low, decimal Close) BarOf(Sym s, int first, int last)
        {
            var span = Enumerable.Range(first, Math.Min(last - first + 1, 21)).Select(m => PriceAt(s, m)).ToArray();
            return (span[0], span.Max(), span.Min(), PriceAt(s, last));
        }

        /// <summary>
        /// The symbol's quote at time t: the price of its minute (PriceAt, each symbol at its own
        /// phase); open, high and low are the day's range from its start up to t, as the chart's bars,
        /// each with the minute it was first reached (the open the day's first minute).
        /// </summary>
        public static Quote QuoteOf(Sym s, DateTime t)
        {
            var day = BarOf(s, MinuteOf(t.Date), MinuteOf(t));
            decimal price = day.Close;
            DateTime First(decimal p) => t.Date.AddMinutes(Enumerable.Range(0, 21).First(i => PriceAt(s, MinuteOf(t.Date) + i) == p));
            return new Quote
            {
                Price = price,
                Change = price - s.Base,
                Ratio = Math.Round((price - s.Base) * 100m / s.Base, 2),
                Open = day.Open,
                High = day.High,
                Low = day.Low,
                Time = t,
                OpenTime = t.Date,
                HighTime = First(day.High),
                LowTime = First(day.Low),
            };
        }
    }
}
