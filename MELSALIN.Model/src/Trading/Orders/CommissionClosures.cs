/*
 * Holds the function objects that the account commission view model hands to F# list, sequence and
 * request helpers. FetchCommissionCourseList and FetchAccountCommission each build a one-shot
 * request, parse the reply with the model's comListParser and pass the (ResultCode, text, courses)
 * tuple to the handler stored as aF. LoadCommissionCourses turns the course list into one row per
 * trade type, replaces the model's row array, raises its change event and then calls getReq.
 * HandleCourseListResponse selects codes only in rows that already exist, so the rows must be
 * built first. Saving runs through RefreshRequest to setReq, and SaveCommissionSettings posts
 * getBody and closes the popup only on success.
 */
using System;
using System.Net.Http;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.Services;

namespace Trading.Orders
{
    /// <summary>
    /// Function objects of the commission course screens (Home.cs): loading the course list and
    /// the account's current courses, and saving the chosen course per trade type.
    /// </summary>
    internal static class CommissionClosures
    {
        /// <summary>
        /// Maps a course to its (name, code) pair. The code is the same value that
        /// HandleCourseListResponse writes as a row's current value.
        /// </summary>
        [Serializable]
        internal sealed class CourseItemToTuple : FSharpFunc<CourceItem, Tuple<string, int>>
        {
            public override Tuple<string, int> Invoke(CourceItem ci)
            {
                return new Tuple<string, int>(ci.name, ci.code);
            }
        }

        /// <summary>
        /// Predicate over (trade type, text) pairs. It keeps only the entries whose first item
        /// equals the trade type captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class MatchesTradeType : FSharpFunc<Tuple<int, string>, bool>
        {
            /// <summary>
            /// Trade type to match. It is compared with == against Item1, so every int, 0 included,
            /// is an ordinary key.
            /// </summary>
            public int t;

            internal MatchesTradeType(int t)
            {
                this.t = t;
            }

            public override bool Invoke(Tuple<int, string> entry)
            {
                return entry.Item1 == t;
            }
        }

        /// <summary>The send button saves the chosen courses.</summary>
        [Serializable]
        internal sealed class RefreshRequest : FSharpFunc<object, Unit>
        {
            /// <summary>
            /// View model whose setReq runs each time the command fires.
            /// </summary>
            public AccountCommissionSettingVM @this;

            internal RefreshRequest(AccountCommissionSettingVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// The command parameter is ignored. Null is returned because F# represents unit as
            /// null.
            /// </summary>
            public override Unit Invoke(object _arg)
            {
                @this.setReq();
                return null;
            }
        }

        /// <summary>
        /// Renders one row through the view model's courseToJson, so the rows can be mapped to JSON
        /// values one at a time.
        /// </summary>
        [Serializable]
        internal sealed class RowToJson : FSharpFunc<CommissionCourceRowVM, JsonRenderUtil.JRVal>
        {
            public AccountCommissionSettingVM @this;

            internal RowToJson(AccountCommissionSettingVM @this)
            {
                this.@this = @this;
            }

            public override JsonRenderUtil.JRVal Invoke(CommissionCourceRowVM item)
            {
                return @this.courseToJson(item);
            }
        }

        /// <summary>
        /// The account's current courses: each one selects its code in the row of its trade type.
        /// Only ResultCode "0" counts; a course whose type has no row is ignored.
        /// </summary>
        [Serializable]
        internal sealed class HandleCourseListResponse : FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit>
        {
            /// <summary>
            /// View model whose row array (_items._items) is searched for each returned course.
            /// </summary>
            public AccountCommissionSettingVM @this;

            internal HandleCourseListResponse(AccountCommissionSettingVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Item1 is the ResultCode, Item2 is text and Item3 is the course list. Only Item1 and
            /// Item3 are read here.
            /// </summary>
            public override Unit Invoke(Tuple<string, string, FSharpList<CourceItem>> x)
            {
                // static string.Equals is an ordinal, case-sensitive comparison. A null or any
                // other code turns the whole reply into a no-op.
                if (string.Equals(x.Item1, "0"))
                {
                    // Courses are applied in list order. If two courses share a trade type, the
                    // later one wins. For example, codes 10 then 20 for type 1 leave row 1 on 20.
                    foreach (CourceItem ci in x.Item3)
                    {
                        // Rows are scanned in array order. A course whose type matches no row
                        // passes through without any effect.
                        foreach (CommissionCourceRowVM row in @this._items._items)
                        {
                            if (row.tradeType == ci.tType)
                            {
                                // Writes the course code as the row's current value, which is the
                                // value that selects it among the row's courses.
                                row._curValSub.Value = ci.code;
                                // Stops at the first matching row, so if the same trade type
                                // appeared in two rows only the first would be updated.
                                break;
                            }
                        }
                    }
                }
                // Unit is null in F#, so every path returns null.
                return null;
            }
        }

        /// <summary>
        /// The course list: one row per trade type in the order each type first appears, holding
        /// that type's courses in the server's order. The rows replace the old ones, then the
        /// account's current courses are fetched. Only ResultCode "0" counts.
        /// </summary>
        [Serializable]
        internal sealed class LoadCommissionCourses : FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit>
        {
            /// <summary>
            /// View model whose rows are rebuilt and whose getReq is called once the rows are in
            /// place.
            /// </summary>
            public AccountCommissionSettingVM @this;

            internal LoadCommissionCourses(AccountCommissionSettingVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Tuple<string, string, FSharpList<CourceItem>> x)
            {
                // Same ordinal check on ResultCode as HandleCourseListResponse. On any other code
                // the old rows and their selections stay untouched.
                if (string.Equals(x.Item1, "0"))
                {
                    FSharpList<CourceItem> courses = x.Item3;
                    // DistinctBy keeps the first course of each trade type in list order, and each
                    // one creates a row whose list is the Filter of all courses of that type. For
                    // example, types [1; 2; 1] give a row for 1 then a row for 2, and row 1 holds
                    // the first and third course.
                    CommissionCourceRowVM[] rows = SeqModule.ToArray(SeqModule.Map(
                        FuncConvert.FromFunc<CourceItem, CommissionCourceRowVM>(first =>
                            new CommissionCourceRowVM(first.tType, @this.getTitle(first.tType),
                                ListModule.Filter(FuncConvert.FromFunc<CourceItem, bool>(ci => ci.tType == first.tType), courses),
                                AccountCommissionSettingVM.courceItemHeight)),
                        SeqModule.DistinctBy(FuncConvert.FromFunc<CourceItem, int>(ci => ci.tType), courses)));
                    // The whole array is swapped before the event fires, so every handler reads
                    // the new rows and never a half-built set.
                    @this._items._items = rows;
                    // Null is passed as the event argument, and listeners are expected to reread
                    // _items._items.
                    @this._items._itemsChgdEvt.Trigger(null);
                    // getReq is called only after the new rows are stored and announced. The
                    // current-course handler can only select codes in rows that exist.
                    @this.getReq();
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class FetchCommissionCourseList : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AccountCommissionSettingVM @this;
            /// <summary>
            /// Receives the parsed (ResultCode, text, courses) tuple. LoadCommissionCourses has
            /// exactly this shape.
            /// </summary>
            public FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF;

            internal FetchCommissionCourseList(AccountCommissionSettingVM @this, FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF)
            {
                this.@this = @this;
                this.aF = aF;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // A new async is built on each invocation. The query is empty, the failure
                // callback is an empty action, and the last flag is passed as false.
                return RestUtil.reqOnceBase("GetCommissionCourseList", "", @this.comListParser, aF, FuncConvert.FromAction(() => { }), false);
            }
        }

        [Serializable]
        internal sealed class FetchAccountCommission : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AccountCommissionSettingVM @this;
            /// <summary>
            /// Receives the parsed current courses. HandleCourseListResponse has exactly this
            /// shape.
            /// </summary>
            public FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF;

            internal FetchAccountCommission(AccountCommissionSettingVM @this, FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF)
            {
                this.@this = @this;
                this.aF = aF;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Same request shape as FetchCommissionCourseList and the same comListParser, but
                // aimed at GetAccountCommission.
                return RestUtil.reqOnceBase("GetAccountCommission", "", @this.comListParser, aF, FuncConvert.FromAction(() => { }), false);
            }
        }

        /// <summary>
        /// Posts the chosen courses to SetAccountCommission. An error is shown in an alert and the
        /// popup stays open; on success the popup closes.
        /// </summary>
        [Serializable]
        internal sealed class SaveCommissionSettings : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AccountCommissionSettingVM @this;

            internal SaveCommissionSettings(AccountCommissionSettingVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The body is rendered when Invoke runs, before the request starts, so it captures
                // the rows' selections at that moment.
                string body = JsonRenderUtil.renderJson(@this.getBody());
                // The requester is resolved from the service registry on every save. The cast
                // throws if the registered object is not an IRestRequester.
                var requester = (IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester));
                // A POST with an empty query string and the rendered JSON as body. The false flag
                // and null are passed through as they stand.
                FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> request = requester.Request(HttpMethod.Post, "SetAccountCommission", "", body, false, null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(request,
                    FuncConvert.FromFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>(res =>
                    {
                        // Only the Error case is inspected. Any other result counts as success,
                        // whatever the returned JSON holds.
                        var e = res as ResultCommon<JToken, Tuple<ReqErrType, string>>.Error;
                        if (e != null)
                        {
                            // The (error type, message) pair is wrapped as an HTTP error so
                            // rprErrToS formats it like other request errors.
                            var err = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(e.item.Item1, e.item.Item2));
                            ViewInteraction.showAlertImmediate(rprErrToS(err), "OK");
                        }
                        else
                        {
                            // Closing happens only on success, so after an error the user can
                            // change the choice and send again.
                            @this.postVMsg.Invoke(ViewMessage.VMClosePopup);
                        }
                        // Both branches complete with unit through Zero, so the bound async always
                        // finishes normally after its side effect.
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }));
            }
        }

        /// <summary>
        /// Forwards each JSON token to the commission view model's convF and returns unit, so convF
        /// can be used where an F# function value is required.
        /// </summary>
        [Serializable]
        internal sealed class ForwardConvF : FSharpFunc<JToken, Unit>
        {
            public AccountCommissionVM @this;

            internal ForwardConvF(AccountCommissionVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }
    }
}
