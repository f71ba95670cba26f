/*
 * Holds shared startup state and a set of JSON parsers built once in the static constructor. Each
 * parser first reads one named field with atAs or parseAt, then binds that value to a continuation
 * that builds the final result, so the field's value drives the rest of the parse. The parsers are
 * readonly; the sync context, pending completion, flag and counter stay writable for other code.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using CommonType = MELSALIN.Model.CommonType;

namespace Trading.Orders
{
    internal static class StartupJsonParsers
    {
        internal static SynchronizationContext SyncContext;
        internal static readonly JsonParseUtil.JsonParser<CommonType.TickSizeInfo> TickSizeParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, CommonType.TickSizeInfo[]>> PriceRangeGroupParser;
        internal static readonly JsonParseUtil.JsonParser<Startup.VerInfo> VerInfoParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, string>> WebSiteIdParser;
        internal static readonly JsonParseUtil.JsonParser<Startup.SUSumInfo> SUSumInfoParser;
        internal static TaskCompletionSource<FSharpFunc<Unit, Unit>> PendingCompletion;
        internal static bool IsInitialized;
        internal static int Counter;

        static StartupJsonParsers()
        {
            SyncContext = null;
            // Reads the From field as a decimal and hands it to the tick-size builder.
            TickSizeParser = JsonParseUtil.jparser.Bind<decimal, CommonType.TickSizeInfo>(
                JsonParseUtil.atAs<decimal>("From", new Login.DecimalReader()),
                new Login.TickSizeFromToParser());
            PriceRangeGroupParser = JsonParseUtil.jparser.Bind<string, Tuple<string, CommonType.TickSizeInfo[]>>(
                JsonParseUtil.atAs<string>("PriceRangeGroup", new Login.JTokenToStringConverter()),
                new Login.PriceRangeGroupBinder());
            VerInfoParser = JsonParseUtil.jparser.Bind<bool, Startup.VerInfo>(
                JsonParseUtil.atAs<bool>("ForceLockDown", new Startup.JTokenToBool()),
                new Startup.BindIsUpdate());
            WebSiteIdParser = JsonParseUtil.jparser.Bind<string, Tuple<string, string>>(
                JsonParseUtil.atAs<string>("WebSiteId", new Startup.ValueToText()),
                new Startup.ParseWebSite());
            // Unlike the others, this parser reads a nested object at VersionInfo using the
            // existing verInfoParser instead of converting a single token.
            SUSumInfoParser = JsonParseUtil.jparser.Bind<Startup.VerInfo, Startup.SUSumInfo>(
                JsonParseUtil.parseAt<Startup.VerInfo>("VersionInfo", Startup.verInfoParser),
                new Startup.ParseWebSiteList());
            // PendingCompletion starts null and IsInitialized false; Counter is not assigned and
            // keeps its default of zero.
            PendingCompletion = null;
            IsInitialized = false;
        }
    }
}
