/*
 * Builds JSON parsers for trading sessions from small function objects chained with
 * JsonParseUtil.jparser Bind and Return. A start time already read is bound to a ChartEndTime
 * field and turned into a Session by toSession. A yyyyMMdd date is bound to a ChartTimes array of
 * sessions and paired with its DateTime. A security type is bound to an Exchange code and a Times
 * array of those pairs, giving ((SecT, ExchangeCode), pairs). The public values hand out parsers
 * and decimals held by SessionActorSupport.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
using Trading.Orders;

namespace MELSALIN.Model
{
	[CompilationMapping(SourceConstructFlags.Module)]
	public static partial class SessionUtil
	{
		/// <summary>
		/// Reads a JToken as int with Newtonsoft's explicit conversion, which throws when the token
		/// can't be converted.
		/// </summary>
		[Serializable]
		internal sealed class IntValueReader : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
		{
			[DebuggerNonUserCode]
			internal IntValueReader()
			{
			}

			public override int Invoke(Newtonsoft.Json.Linq.JToken value)
			{
				return (int)value;
			}
		}

		/// <summary>
		/// Same int conversion as IntValueReader; ChartEndTimeSessionParser passes it to atAs for
		/// the ChartEndTime field.
		/// </summary>
		[Serializable]
		internal sealed class ChartEndTimeReader : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
		{
			[DebuggerNonUserCode]
			internal ChartEndTimeReader()
			{
			}

			public override int Invoke(Newtonsoft.Json.Linq.JToken value)
			{
				return (int)value;
			}
		}

		/// <summary>
		/// A session from its start and end given as HHmm (900 is 09:00); an end at or before the
		/// start runs past midnight.
		/// </summary>
		internal static Session toSession(int start, int end)
		{
			// Both times become minutes since midnight: 1530 gives 15 * 60 + 30 = 930.
			int startM = start / 100 * 60 + start % 100;
			int endM = end / 100 * 60 + end % 100;
			// The third argument is the span in minutes: 900 to 1530 gives 930 - 540 = 390, 2200
			// to 200 gives 120 + 1440 - 1320 = 240, and equal start and end give a full 1440,
			// never 0.
			return new Session(start / 100, start % 100, endM > startM ? endM - startM : endM + 24 * 60 - startM);
		}

		/// <summary>The unit of the minutes in an HHmm time: 100 mm is an hour (TickSize).</summary>
		internal const decimal mm = 1M;

		/// <summary>The unit of the day in a yyyyMMdd date: 100 D is a month (MinPrice), 10000 D a year (MaxPrice).</summary>
		internal const decimal D = 1M;

		/// <summary>
		/// A date given as yyyyMMdd (20240131 is 2024-01-31).
		/// </summary>
		internal static DateTime toDt(decimal d)
		{
			// The cast drops any fraction; 20240131 splits into 2024, 202401 % 100 = 1 and 31, and
			// a month or day out of range makes the DateTime constructor throw.
			int v = (int)d;
			return new DateTime(v / 10000, v / 100 % 100, v % 100);
		}

		/// <summary>
		/// Holds the start time and, given the end time, returns a parser that yields
		/// toSession(start, end) without reading any further field.
		/// </summary>
		[Serializable]
		internal sealed class SessionBuilder : FSharpFunc<int, JsonParseUtil.JsonParser<Session>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int _arg1;

			[DebuggerNonUserCode]
			internal SessionBuilder(int _arg1)
			{
				this._arg1 = _arg1;
			}

			public override JsonParseUtil.JsonParser<Session> Invoke(int _arg2)
			{
				return JsonParseUtil.jparser.Return<Session>(SessionUtil.toSession(_arg1, _arg2));
			}
		}

		[Serializable]
		internal sealed class ChartEndTimeSessionParser : FSharpFunc<int, JsonParseUtil.JsonParser<Session>>
		{
			[DebuggerNonUserCode]
			internal ChartEndTimeSessionParser()
			{
			}

			/// <summary>
			/// Binds the ChartEndTime field, read as int, to SessionBuilder, so the end comes from
			/// that field and the start from this argument.
			/// </summary>
			public override JsonParseUtil.JsonParser<Session> Invoke(int _arg1)
			{
				return JsonParseUtil.jparser.Bind<int, Session>(JsonParseUtil.atAs<int>("ChartEndTime", new SessionUtil.ChartEndTimeReader()), new SessionUtil.SessionBuilder(_arg1));
			}
		}

		/// <summary>
		/// Reads a JToken as decimal with Newtonsoft's explicit conversion.
		/// </summary>
		[Serializable]
		internal sealed class JTokenToDecimalConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
		{
			[DebuggerNonUserCode]
			internal JTokenToDecimalConverter()
			{
			}

			public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
			{
				return (decimal)value;
			}
		}

		/// <summary>
		/// Holds the yyyyMMdd date and pairs it, converted by toDt, with the parsed session array.
		/// </summary>
		[Serializable]
		internal sealed class SessionTupleBuilder : FSharpFunc<Session[], JsonParseUtil.JsonParser<Tuple<DateTime, Session[]>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public decimal _arg1;

			[DebuggerNonUserCode]
			internal SessionTupleBuilder(decimal _arg1)
			{
				this._arg1 = _arg1;
			}

			public override JsonParseUtil.JsonParser<Tuple<DateTime, Session[]>> Invoke(Session[] _arg2)
			{
				return JsonParseUtil.jparser.Return<Tuple<DateTime, Session[]>>(new Tuple<DateTime, Session[]>(SessionUtil.toDt(_arg1), _arg2));
			}
		}

		[Serializable]
		internal sealed class ChartTimesParser : FSharpFunc<decimal, JsonParseUtil.JsonParser<Tuple<DateTime, Session[]>>>
		{
			[DebuggerNonUserCode]
			internal ChartTimesParser()
			{
			}

			/// <summary>
			/// Parses each ChartTimes element with sessionParser, then pairs the resulting array
			/// with the date given as argument.
			/// </summary>
			public override JsonParseUtil.JsonParser<Tuple<DateTime, Session[]>> Invoke(decimal _arg1)
			{
				return JsonParseUtil.jparser.Bind<Session[], Tuple<DateTime, Session[]>>(JsonParseUtil.parseAt<Session[]>("ChartTimes", JsonParseUtil.arrayAs<Session>(SessionUtil.sessionParser)), new SessionUtil.SessionTupleBuilder(_arg1));
			}
		}

		[Serializable]
		internal sealed class JTokenToSecTConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, BaseDef.SecT>
		{
			[DebuggerNonUserCode]
			internal JTokenToSecTConverter()
			{
			}

			/// <summary>
			/// Goes through int because the enum needs an integral value; any int passes, even one
			/// that is not a named SecT member.
			/// </summary>
			public override BaseDef.SecT Invoke(Newtonsoft.Json.Linq.JToken x)
			{
				return (BaseDef.SecT)(int)x;
			}
		}

		[Serializable]
		internal sealed class JTokenToExConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, BaseDef.ExchangeCode>
		{
			[DebuggerNonUserCode]
			internal JTokenToExConverter()
			{
			}

			/// <summary>
			/// Same int-to-enum path as for SecT, with the same lack of range check.
			/// </summary>
			public override BaseDef.ExchangeCode Invoke(Newtonsoft.Json.Linq.JToken x)
			{
				return (BaseDef.ExchangeCode)(int)x;
			}
		}

		/// <summary>
		/// Wraps the security type and exchange already read into a key tuple and pairs it with the
		/// parsed Times array.
		/// </summary>
		[Serializable]
		internal sealed class SecTExTupleBuilder : FSharpFunc<Tuple<DateTime, Session[]>[], JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseDef.SecT _arg1;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseDef.ExchangeCode _arg2;

			[DebuggerNonUserCode]
			internal SecTExTupleBuilder(BaseDef.SecT _arg1, BaseDef.ExchangeCode _arg2)
			{
				this._arg1 = _arg1;
				this._arg2 = _arg2;
			}

			public override JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>> Invoke(Tuple<DateTime, Session[]>[] _arg3)
			{
				return JsonParseUtil.jparser.Return<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>(new Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>(new Tuple<BaseDef.SecT, BaseDef.ExchangeCode>(_arg1, _arg2), _arg3));
			}
		}

		[Serializable]
		internal sealed class TimesParser : FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseDef.SecT _arg1;

			[DebuggerNonUserCode]
			internal TimesParser(BaseDef.SecT _arg1)
			{
				this._arg1 = _arg1;
			}

			public override JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>> Invoke(BaseDef.ExchangeCode _arg2)
			{
				// Each Times element is parsed with sessionTplParser, giving one (DateTime,
				// Session[]) pair per element.
				return JsonParseUtil.jparser.Bind<Tuple<DateTime, Session[]>[], Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>(JsonParseUtil.parseAt<Tuple<DateTime, Session[]>[]>("Times", JsonParseUtil.arrayAs<Tuple<DateTime, Session[]>>(SessionUtil.sessionTplParser)), new SessionUtil.SecTExTupleBuilder(_arg1, _arg2));
			}
		}

		[Serializable]
		internal sealed class ExchangeKeyParser : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>>
		{
			[DebuggerNonUserCode]
			internal ExchangeKeyParser()
			{
			}

			public override JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>> Invoke(BaseDef.SecT _arg1)
			{
				JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
				JsonParseUtil.JsonParser<BaseDef.ExchangeCode> a = JsonParseUtil.atAs<BaseDef.ExchangeCode>("Exchange", new SessionUtil.JTokenToExConverter());
				// The Exchange parser is combined through JsonParseUtil's <|> operator with
				// ExchangeCode.Tse before binding to TimesParser, which carries the security type
				// on to the Times field.
				return b.Bind<BaseDef.ExchangeCode, Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>(FSharpFunc<JsonParseUtil.JsonParser<BaseDef.ExchangeCode>, BaseDef.ExchangeCode>.InvokeFast<JsonParseUtil.JsonParser<BaseDef.ExchangeCode>>(JsonParseUtil.op_LessBarGreater<BaseDef.ExchangeCode>(), a, BaseDef.ExchangeCode.Tse), new SessionUtil.TimesParser(_arg1));
			}
		}

		/// <summary>
		/// TickSize, MinPrice and MaxPrice each return a decimal from SessionActorSupport, read
		/// again on every access.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		public static decimal TickSize
		{
			get
			{
				return SessionActorSupport.PercentMm;
			}
		}

		/// <summary>
		/// ChartTimesParser reads each ChartTimes element with this value.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		public static JsonParseUtil.JsonParser<Session> sessionParser
		{
			get
			{
				return SessionActorSupport.StartTimeParser;
			}
		}

		[CompilationMapping(SourceConstructFlags.Value)]
		public static decimal MinPrice
		{
			get
			{
				return SessionActorSupport.PercentD;
			}
		}

		[CompilationMapping(SourceConstructFlags.Value)]
		public static decimal MaxPrice
		{
			get
			{
				return SessionActorSupport.PercentM;
			}
		}

		/// <summary>
		/// TimesParser reads each Times element with this value.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		public static JsonParseUtil.JsonParser<Tuple<DateTime, Session[]>> sessionTplParser
		{
			get
			{
				return SessionActorSupport.ApplyFromParser;
			}
		}

		/// <summary>
		/// Its result has the ((SecT, ExchangeCode), (DateTime, Session[])[]) shape that
		/// SecTExTupleBuilder returns.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		public static JsonParseUtil.JsonParser<Tuple<Tuple<BaseDef.SecT, BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>> keyToSessionTplParser
		{
			get
			{
				return SessionActorSupport.SecurityTypeParser;
			}
		}
	}
}
