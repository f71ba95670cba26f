/*
 * Maps the numeric account types 1 and 2 to their display labels, and exposes two JSON parsers
 * from Trading.Orders.SetJrNisaSupport. The nested function classes build a monadic parser chain.
 * AccountTypeParser reads "Type" as an int and passes it to AccountMasterLookup. That class parses
 * "AccountMaster" and hands the result to AccountMasterResultBuilder, which yields the request
 * result, the type and the master as one tuple. Unknown account types are logged at error level
 * and produce an empty string rather than an exception.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static class SetJrNISAUtil
    {
        /// <summary>
        /// Type 1 yields the general account label and 2 the junior NISA account label.
        /// </summary>
        public static string toTypeS(int accountType)
        {
            switch (accountType)
            {
                case 1:
                    return "総合口座";
                case 2:
                    return "ジュニアNISA口座";
                default:
                    // Callers get "" for any other value, so they must handle an empty label
                    // instead of catching an error.
                    string msg = $"toTypeS:unknown v={accountType}";
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, msg);
                    return "";
            }
        }

        /// <summary>
        /// Returns the label of the opposite account type, for example 1 gives toTypeS(2). The
        /// default message reuses the "toTypeS" prefix.
        /// </summary>
        public static string toNextTypeS(int accountType)
        {
            switch (accountType)
            {
                case 1:
                    return toTypeS(2);
                case 2:
                    return toTypeS(1);
                default:
                    string msg = $"toTypeS:unknown v={accountType}";
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, msg);
                    return "";
            }
        }

        /// <summary>
        /// Each access returns whatever SetJrNisaSupport currently holds; nothing is cached here.
        /// </summary>
        public static JsonParseUtil.JsonParser<bool> isJrNISAParser
        {
            get { return global::Trading.Orders.SetJrNisaSupport.IsJrNisaParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>> setAccTypeResParser
        {
            get { return global::Trading.Orders.SetJrNisaSupport.AccountTypeResultParser; }
        }

        [Serializable]
        internal sealed class JTokenBoolConverter : FSharpFunc<JToken, bool>
        {
            internal JTokenBoolConverter()
            {
            }

            /// <summary>
            /// Uses JToken's explicit bool conversion, so a token that cannot convert throws
            /// instead of yielding false.
            /// </summary>
            public override bool Invoke(JToken token)
            {
                return (bool)token;
            }
        }

        [Serializable]
        internal sealed class JTokenIntConverter : FSharpFunc<JToken, int>
        {
            internal JTokenIntConverter()
            {
            }

            /// <summary>
            /// Uses JToken's explicit int conversion, so a non-numeric "Type" value throws during
            /// parsing.
            /// </summary>
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        [Serializable]
        internal sealed class AccountMasterResultBuilder : FSharpFunc<Services.AccMaster, JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>>>
        {
            /// <summary>
            /// Captured from the earlier binds so the final tuple carries the values parsed in
            /// previous steps.
            /// </summary>
            public Tuple<string, string> requestResult;
            public int accountType;

            internal AccountMasterResultBuilder(Tuple<string, string> requestResult, int accountType)
            {
                this.requestResult = requestResult;
                this.accountType = accountType;
            }

            /// <summary>
            /// Last step of the chain, which parses nothing further and wraps the three values with
            /// Return.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>> Invoke(Services.AccMaster accountMaster)
            {
                return JsonParseUtil.jparser.Return<Tuple<Tuple<string, string>, int, Services.AccMaster>>(
                    new Tuple<Tuple<string, string>, int, Services.AccMaster>(requestResult, accountType, accountMaster));
            }
        }

        [Serializable]
        internal sealed class AccountMasterLookup : FSharpFunc<int, JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>>>
        {
            public Tuple<string, string> requestResult;

            internal AccountMasterLookup(Tuple<string, string> requestResult)
            {
                this.requestResult = requestResult;
            }

            /// <summary>
            /// Middle step, which keeps requestResult and the parsed type in the next closure so
            /// both survive the AccountMaster parse.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>> Invoke(int accountType)
            {
                return JsonParseUtil.jparser.Bind<Services.AccMaster, Tuple<Tuple<string, string>, int, Services.AccMaster>>(
                    JsonParseUtil.parseAt<Services.AccMaster>("AccountMaster", Services.accMasterParser),
                    new AccountMasterResultBuilder(requestResult, accountType));
            }
        }

        [Serializable]
        internal sealed class AccountTypeParser : FSharpFunc<Tuple<string, string>, JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>>>
        {
            internal AccountTypeParser()
            {
            }

            /// <summary>
            /// First step, in which a failure on "Type" stops the chain before "AccountMaster" is
            /// read.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, Services.AccMaster>> Invoke(Tuple<string, string> requestResult)
            {
                return JsonParseUtil.jparser.Bind<int, Tuple<Tuple<string, string>, int, Services.AccMaster>>(
                    JsonParseUtil.atAs<int>("Type", new JTokenIntConverter()),
                    new AccountMasterLookup(requestResult));
            }
        }
    }
}
