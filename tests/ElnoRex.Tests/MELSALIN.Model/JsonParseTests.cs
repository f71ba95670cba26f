/*
 * Tests the JsonParseUtil combinators used on REST replies. atAs reads a required key, atAsOpt an
 * optional one, parseOrDefault substitutes a value when a parse fails, arrayAs maps a parser over
 * an array, and merge pairs two results. runParser gives either a value or a JParseError, and
 * getParsingResult unwraps it or throws JsonParserException. A last test checks that
 * CommonUtil.Subject replays its current value.
 */
using System;
using System.Collections.Generic;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xunit;
using P = MELSALIN.Model.JsonParseUtil;

namespace ElnoRex.Tests.MELSALINModel {
    public class JsonParseTests {
        /// <summary>
        /// Adapts the Newtonsoft explicit casts to the F# function type the combinators take.
        /// </summary>
        static FSharpFunc<JToken, string> Str => FSharpFunc<JToken, string>.FromConverter(t => (string)t);
        static FSharpFunc<JToken, int> Int => FSharpFunc<JToken, int>.FromConverter(t => (int)t);

        // A list reply as the REST API sends it: result code plus rows, Qty may be absent.
        static P.JsonParser<Tuple<string, Tuple<string, int>[]>> ReplyParser =>
            P.merge(P.atAs("ResultCode", Str),
                P.parseAt("ResultList", P.arrayAs(P.merge(P.atAs("Code", Str), P.parseOrDefault(P.atAs("Qty", Int), 0)))));

        [Fact]
        public void RestReplyParsesIntoRowsInOrder() {
            var jt = JToken.Parse("{\"ResultCode\":\"0\",\"ResultList\":[{\"Code\":\"7203\",\"Qty\":100},{\"Code\":\"6758\"}]}");
            var r = P.getParsingResult(P.runParser(ReplyParser, jt));
            Assert.Equal("0", r.Item1);
            // The second row has no Qty, so parseOrDefault gives 0. Rows keep the order of the
            // JSON array.
            Assert.Equal(new[] { Tuple.Create("7203", 100), Tuple.Create("6758", 0) }, r.Item2);
        }

        [Fact]
        public void MissingRequiredKeyFailsAndMissingOptionalKeyIsNone() {
            var jt = JToken.Parse("{\"Code\":\"7203\"}");
            var res = P.runParser(P.atAs("Qty", Int), jt);
            Assert.True(res.IsJParseError);
            Assert.Throws<P.JsonParserException>(() => P.getParsingResult(res));
            // atAsOpt gives None for an absent key, which shows as null in C#, and Some for a
            // present one.
            Assert.Null(P.getParsingResult(P.runParser(P.atAsOpt("Qty", Int), jt)));
            Assert.Equal("7203", P.getParsingResult(P.runParser(P.atAsOpt("Code", Str), jt)).Value);
        }

        [Fact]
        public void OneBadRowFailsTheWholeList() {
            var jt = JToken.Parse("{\"ResultCode\":\"0\",\"ResultList\":[{\"Code\":\"7203\"},{\"Qty\":1}]}");
            // The second row lacks Code, and one failing row fails arrayAs as a whole. A
            // ResultList that is an object rather than an array fails too.
            Assert.True(P.runParser(ReplyParser, jt).IsJParseError);
            Assert.True(P.runParser(ReplyParser, JToken.Parse("{\"ResultCode\":\"0\",\"ResultList\":{}}")).IsJParseError);
        }

        [Fact]
        public void SubjectGivesNewObserversTheCurrentValueThenEachSet() {
            var sub = new CommonUtil.Subject<int>(1);
            var seen = new List<int>();
            // Subscribing hands over the current value 1 at once, then 2 when it is set.
            sub.AsObservable().Subscribe(new Obs(seen));
            sub.Value = 2;
            Assert.Equal(new[] { 1, 2 }, seen);
        }

        sealed class Obs : IObserver<int> {
            readonly List<int> seen;
            public Obs(List<int> seen) { this.seen = seen; }
            public void OnNext(int v) => seen.Add(v);
            public void OnError(Exception e) { }
            public void OnCompleted() { }
        }
    }
}
