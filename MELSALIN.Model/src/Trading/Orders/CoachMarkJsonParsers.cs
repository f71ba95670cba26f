/*
 * Holds two coach-mark JSON parsers, each made by reading a string from a named property and
 * binding it to a further step: one turns "TargetType" into a CoachCase, the other pairs "Key"
 * with an array of CoachCase.
 */
using System;
using MELSALIN.Model;
using static MELSALIN.Model.CoachMark;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Linq.Expressions;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.JsonParseUtil;

namespace Trading.Orders
{
    internal static class CoachMarkJsonParsers
    {
        /// <summary>
        /// This attribute hides the field from debugger variable windows, as it does for the other
        /// fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParser<CoachCase> TargetTypeParser = jparser.Bind<string, CoachCase>(atAs<string>("TargetType", new JTokenValueString()), new CoachCaseTargetBinder());
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParser<Tuple<string, CoachCase[]>> KeyedCasesParser = jparser.Bind<string, Tuple<string, CoachCase[]>>(atAs<string>("Key", new JTokenKeyString()), new CasesByKeyParser());
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int LoadCount;
    }
}
