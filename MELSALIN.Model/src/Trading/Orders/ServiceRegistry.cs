/*
 * Holds shared static state for order services. This includes JSON parsers, each built by reading
 * one named field through a converter and binding it to a follow-up step. It also holds a curried
 * HTTP sender, polling and retry values, a status event, user-group names and page-name tables.
 * KVUtil2 keeps a list of named converter factories in
 * Trading.Orders.KVBindingsHelpers.ValueConverters. ParseKVBinding reads "KVBinding" text, pulls
 * its comma-led options with optRegex and builds any Converter option by looking its name up in
 * that list. A factory must therefore be registered before a binding that names it is parsed.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace Trading.Orders
{
    internal static partial class ServiceRegistry
    {
        /// <summary>
        /// Reads "access_token" as a string and binds it to a step yielding a pair of strings;
        /// every parser below follows the same read-then-Bind shape.
        /// </summary>
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<System.Tuple<string, string>> AccessTokenParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<string>("access_token", new MELSALIN.Model.Services.JTokenStringFormatter()), new MELSALIN.Model.Services.GuidFieldParser());

        /// <summary>
        /// Yields the "error" string paired with an optional second string, so the second part may
        /// be absent.
        /// </summary>
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<System.Tuple<string, FSharpOption<string>>> ErrorParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<string>("error", new MELSALIN.Model.Services.JTokenTextConverter()), new MELSALIN.Model.Services.ErrorDescriptionParser());

        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Services.AuthResult> AuthResultParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<bool>("NotReadDocumentFlg", new MELSALIN.Model.Services.BoolTokenConverter1()), new MELSALIN.Model.Services.TradePasswordFlagBinder());

        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Services.AccPrdTypes> AccPrdTypesParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<int>("Type", new MELSALIN.Model.Services.IntTokenConverter()), new MELSALIN.Model.Services.AccPrdNameBinder());

        /// <summary>
        /// The "KAIIN_CD" read is combined with an empty string through the &lt;|&gt; operator
        /// before Bind, so the binder gets the parser built from both.
        /// </summary>
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Services.AccMaster> AccMasterParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>, string>.InvokeFast(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), MELSALIN.Model.JsonParseUtil.atAs<string>("KAIIN_CD", new MELSALIN.Model.Services.InvariantTextConverter1()), ""), new MELSALIN.Model.Services.BranchBinder());

        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<System.Tuple<string, string>> KeyValueParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<string>("Key", new MELSALIN.Model.Services.TokenStringConverter1()), new MELSALIN.Model.Services.ValueTupleStep());

        /// <summary>
        /// Arguments go in this order: client, list of string pairs, method, URI, optional body.
        /// The async result gives the response, its status code and the body as a JToken.
        /// </summary>
        internal static readonly FSharpFunc<System.Net.Http.HttpClient, FSharpFunc<FSharpList<System.Tuple<string, string>>, FSharpFunc<System.Net.Http.HttpMethod, FSharpFunc<System.Uri, FSharpFunc<FSharpOption<System.Net.Http.HttpContent>, FSharpAsync<System.Tuple<System.Net.Http.HttpResponseMessage, System.Net.HttpStatusCode, Newtonsoft.Json.Linq.JToken>>>>>>> HttpRequestSender = new MELSALIN.Model.Services.JsonRequestInvoker();

        internal static bool IsPolling = false;

        /// <summary>
        /// Starts as null, so invoking it before it is assigned throws a NullReferenceException.
        /// </summary>
        internal static System.Func<string, byte[]> ContentEncoder = null;

        internal static FSharpEvent<FSharpOption<string>> StatusChanged = new Microsoft.FSharp.Control.FSharpEvent<FSharpOption<string>>();

        /// <summary>
        /// Order here is kept as written. It stands before PageNameSet, which is built from it
        /// (ReqNameList) when the static fields initialise in order.
        /// </summary>
        internal static readonly FSharpList<string> PageNameList = FSharpList<string>.Cons("QutPolling", FSharpList<string>.Cons("Chart", FSharpList<string>.Cons("Ranking", FSharpList<string>.Cons("FutureList/p", FSharpList<string>.Cons("OPView/p", FSharpList<string>.Empty)))));

        /// <summary>
        /// A set drops duplicates and sorts its items, so lookups do not depend on the source
        /// list's order.
        /// </summary>
        internal static readonly FSharpSet<string> PageNameSet = new Microsoft.FSharp.Collections.FSharpSet<string>((System.Collections.Generic.IEnumerable<string>)MELSALIN.Model.Services.ReqNameList);

        internal static string NormalUserGroup = "SPC_NormalUser";

        internal static string OpenUserGroup = "SPC_OpenUser";

        /// <summary>
        /// Keyed by a pair of strings; each entry holds a count and an array of string-producing
        /// delegates. F# maps are immutable, so changes replace the whole field.
        /// </summary>
        internal static FSharpMap<System.Tuple<string, string>, System.Tuple<int, System.Func<string>[]>> ArgumentBindings = Microsoft.FSharp.Collections.MapModule.Empty<System.Tuple<string, string>, System.Tuple<int, System.Func<string>[]>>();

        /// <summary>
        /// Immutable list of (string pair, string) entries that starts empty; each addition must
        /// reassign the field.
        /// </summary>
        internal static FSharpList<System.Tuple<System.Tuple<string, string>, string>> PendingBindings = FSharpList<System.Tuple<System.Tuple<string, string>, string>>.Empty;

        internal static int RetryCount = 0;
    }
}

namespace MELSALIN.Model
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A set of KV converter registration utils.
    /// </summary>
    [AutoOpen]
    public static class KVUtil2
    {
        /// <summary>
        /// Reads and writes the list held in KVBindingsHelpers, so registrations made here are seen
        /// by every reader of that list.
        /// </summary>
        public static FSharpList<System.Tuple<string, FSharpFunc<string[], IKVValueConverter>>> _toKVVConverterFs
        {
            get { return global::Trading.Orders.KVBindingsHelpers.ValueConverters; }
            set { global::Trading.Orders.KVBindingsHelpers.ValueConverters = value; }
        }

        public static void registKVVConverter(string key, System.Func<string[], IKVValueConverter> f)
        {
            // New entries go to the front, and lookups take the first match. Registering a key
            // again therefore shadows the earlier factory instead of removing it.
            _toKVVConverterFs = FSharpList<System.Tuple<string, FSharpFunc<string[], IKVValueConverter>>>.Cons(new System.Tuple<string, FSharpFunc<string[], IKVValueConverter>>(key, FSharpFunc<string[], IKVValueConverter>.FromConverter((string[] args) => f(args))), _toKVVConverterFs);
        }

        public static FSharpList<System.Tuple<string, System.Tuple<string, string[]>>> optRegex(string s)
        {
            // Only parts preceded by a comma match. For example, "KVBinding P, Converter =
            // Fmt@2@x" yields ("Converter", ("Fmt", ["2","x"])). Each @ starts one argument, which
            // cannot contain a comma or @, and text before the first comma is never an option.
            MatchCollection matches = Regex.Matches(s, @",\s*(?<key>\w+)\s*=\s*(?<value>\w+)\s*(@(?<args>[^@,]+))*");

            return SeqModule.ToList(matches.Cast<Match>().Where((Match m) => m.Success).Select((Match m) => new System.Tuple<string, System.Tuple<string, string[]>>(m.Groups["key"].Value, new System.Tuple<string, string[]>(m.Groups["value"].Value, m.Groups["args"].Captures.Cast<Capture>().Select((Capture c) => c.Value).ToArray()))));
        }

        static IKVValueConverter ConverterResolver(System.Tuple<string, System.Tuple<string, string[]>> entry)
        {
            string name = entry.Item2.Item1;
            string[] args = entry.Item2.Item2;
            // Searches by the option's value, not its key (for example "Fmt" from Converter=Fmt),
            // and the most recent registration wins.
            FSharpOption<System.Tuple<string, FSharpFunc<string[], IKVValueConverter>>> found = ListModule.TryFind(FSharpFunc<System.Tuple<string, FSharpFunc<string[], IKVValueConverter>>, bool>.FromConverter((System.Tuple<string, FSharpFunc<string[], IKVValueConverter>> x) => string.Equals(name, x.Item1)), _toKVVConverterFs);
            if (found != null)
            {
                // The factory receives the option's @ arguments, or an empty array when there are
                // none.
                return found.Value.Item2.Invoke(args);
            }
            // An unregistered converter name raises an error here rather than yielding no
            // converter, so ParseKVBinding throws instead of returning None.
            throw new Exception(string.Format("failed to find converterF for \"{0}\"", name));
        }

        public static FSharpOption<System.Tuple<string, FSharpOption<IKVValueConverter>>> ParseKVBinding(string s)
        {
            // Matches the first word then a dotted name anywhere in the string, e.g. "KVBinding
            // Price.Last, Converter=Fmt@2" gives type "KVBinding" and param "Price.Last"; only a
            // literal dot may join the parts.
            Match match = Regex.Match(s, "\\s*(?<type>\\w+)\\s+(?<param>\\w+(\\.\\w+)*)\\s*");
            if (!match.Success || !string.Equals(match.Groups["type"].Value, "KVBinding"))
            {
                // Gives None when the first word is not "KVBinding" or when no word is followed by
                // a name.
                return null;
            }
            // Only the first "Converter" option counts; other option keys are parsed and ignored.
            // Without a Converter option the converter is None.
            FSharpOption<IKVValueConverter> converter = Microsoft.FSharp.Core.OptionModule.Map(FSharpFunc<System.Tuple<string, System.Tuple<string, string[]>>, IKVValueConverter>.FromConverter(ConverterResolver), ListModule.TryFind<System.Tuple<string, System.Tuple<string, string[]>>>(FSharpFunc<System.Tuple<string, System.Tuple<string, string[]>>, bool>.FromConverter((System.Tuple<string, System.Tuple<string, string[]>> x) => string.Equals("Converter", x.Item1)), KVUtil2.optRegex(s)));
            // Pairs the dotted parameter name, such as "Price.Last", with the optional converter.
            return FSharpOption<System.Tuple<string, FSharpOption<IKVValueConverter>>>.Some(new System.Tuple<string, FSharpOption<IKVValueConverter>>(match.Groups["param"].Value, converter));
        }
    }
}
