/*
 * Builds JSON parsers for authentication and account records as chains of F# closures. Each binder
 * class receives the value parsed so far and parses the next named field with jparser.Bind. It
 * then passes all values gathered so far to the next closure, until a factory class wraps the
 * finished record with jparser.Return. The shown chains build AuthResult from three booleans,
 * AccPrdTypes from an int, a name and a flag, and AccMaster from fifteen values ending with
 * MailAddress. Each class copies earlier values into fields and adds one, so constructor argument
 * order follows parse order. Small converter classes turn a JToken into bool, int or
 * invariant-culture text, and LoginData gets value equality.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.JsonParseUtil;

namespace MELSALIN.Model
{
    public static partial class Services
    {
        public sealed partial class LoginData : IEquatable<LoginData>, IStructuralEquatable
        {
            /// <summary>
            /// Compares the members one after another and stops at the first mismatch; a null
            /// argument gives false. Strings go through static string.Equals, which is ordinal and
            /// treats two nulls as equal. AuthOutcome and Message5 use F# generic structural
            /// equality, so F# records, unions, options or lists compare by content rather than by
            /// reference. A member later added to LoginData is ignored here until it is added to
            /// this chain.
            /// </summary>
            public bool Equals(LoginData obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return ResultCode == obj.ResultCode
                    && string.Equals(UserId, obj.UserId)
                    && string.Equals(Password, obj.Password)
                    && string.Equals(sessionId, obj.sessionId)
                    && string.Equals(SessionToken, obj.SessionToken)
                    && string.Equals(ClientCode, obj.ClientCode)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(AuthOutcome, obj.AuthOutcome)
                    && AccountMaster.Equals(obj.AccountMaster)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(Message5, obj.Message5)
                    && string.Equals(Notice, obj.Notice);
            }

            /// <summary>
            /// Entry point for untyped callers: anything that is not a LoginData, including null,
            /// yields false before the typed overload runs.
            /// </summary>
            public override bool Equals(object obj)
            {
                LoginData loginData = obj as LoginData;
                bool result;
                if (loginData != null)
                {
                    result = Equals(loginData);
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Uses Newtonsoft's explicit bool conversion of a JToken, which throws ArgumentException
        /// when the token cannot be converted, for example an object, an array or a JSON null.
        /// </summary>
        [Serializable]
        internal sealed class BoolTokenConverter1 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Same conversion as BoolTokenConverter1; TradePasswordFlagBinder applies it to the
        /// NotChangeTradePasswordFlg field.
        /// </summary>
        [Serializable]
        internal sealed class BoolTokenConverter2 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Same conversion again; ForceNotifyBinder applies it to the ForceNotifytFlg field.
        /// </summary>
        [Serializable]
        internal sealed class BoolTokenConverter3 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Last step of the AuthResult chain: holds the two flags already read and, given the
        /// third, wraps a new AuthResult in a parser through jparser.Return.
        /// </summary>
        [Serializable]
        internal sealed class AuthResultFactory : FSharpFunc<bool, JsonParser<AuthResult>>
        {
            /// <summary>
            /// Holds the flag handed to TradePasswordFlagBinder; together with _arg2, the
            /// NotChangeTradePasswordFlg value, it becomes one of the first two AuthResult
            /// arguments.
            /// </summary>
            public bool _arg1;

            public bool _arg2;

            internal AuthResultFactory(bool _arg1, bool _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            /// <summary>
            /// Example: with _arg1 true, _arg2 false and a ForceNotifytFlg of true, this returns a
            /// parser that yields AuthResult(true, false, true).
            /// </summary>
            public override JsonParser<AuthResult> Invoke(bool _arg3)
            {
                return jparser.Return(new AuthResult(this._arg1, this._arg2, _arg3));
            }
        }

        /// <summary>
        /// Second step of the AuthResult chain: carries the first flag, reads ForceNotifytFlg and
        /// hands both flags to AuthResultFactory. The key must match the JSON spelling exactly.
        /// </summary>
        [Serializable]
        internal sealed class ForceNotifyBinder : FSharpFunc<bool, JsonParser<AuthResult>>
        {
            public bool _arg1;

            internal ForceNotifyBinder(bool _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<AuthResult> Invoke(bool _arg2)
            {
                // The <|> operator from JsonParseUtil receives the field parser and false, so
                // false is the alternative value for this flag.
                return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(JsonParseUtil.op_LessBarGreater<bool>(), atAs<bool>("ForceNotifytFlg", new BoolTokenConverter3()), false), new AuthResultFactory(this._arg1, _arg2));
            }
        }

        /// <summary>
        /// First step of the AuthResult chain: takes a flag that was parsed before it, reads
        /// NotChangeTradePasswordFlg with false as the alternative value, and passes the first flag
        /// on inside a ForceNotifyBinder. It has no fields, so one instance can serve every parse.
        /// </summary>
        [Serializable]
        internal sealed class TradePasswordFlagBinder : FSharpFunc<bool, JsonParser<AuthResult>>
        {
            public override JsonParser<AuthResult> Invoke(bool _arg1)
            {
                return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(JsonParseUtil.op_LessBarGreater<bool>(), atAs<bool>("NotChangeTradePasswordFlg", new BoolTokenConverter2()), false), new ForceNotifyBinder(_arg1));
            }
        }

        /// <summary>
        /// Newtonsoft's explicit int conversion; it throws for tokens that cannot become an int,
        /// such as objects, arrays or a JSON null.
        /// </summary>
        [Serializable]
        internal sealed class IntTokenConverter : FSharpFunc<JToken, int>
        {
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Null reference gives "". A token implementing IFormattable, such as a JValue, is
        /// formatted with the invariant culture, so 1234.5 becomes "1234.5" even where the
        /// machine's decimal separator is a comma. Other tokens, such as objects and arrays, fall
        /// back to ToString, which returns their JSON text.
        /// </summary>
        [Serializable]
        internal sealed class NameTokenTextConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Bool conversion for the IsAvailable field read in AvailabilityBinder; it has the same
        /// throwing rules as BoolTokenConverter1.
        /// </summary>
        [Serializable]
        internal sealed class BoolTokenConverter4 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Last step of the AccPrdTypes chain: holds the int and the name, and given the
        /// availability flag returns AccPrdTypes(int, name, flag) through jparser.Return. For
        /// example, 3, "A" and true give AccPrdTypes(3, "A", true).
        /// </summary>
        [Serializable]
        internal sealed class AccPrdTypesFactory : FSharpFunc<bool, JsonParser<AccPrdTypes>>
        {
            public int _arg1;

            public string _arg2;

            internal AccPrdTypesFactory(int _arg1, string _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            public override JsonParser<AccPrdTypes> Invoke(bool _arg3)
            {
                return jparser.Return(new AccPrdTypes(this._arg1, this._arg2, _arg3));
            }
        }

        /// <summary>
        /// Middle step: keeps the int, receives the Name text and reads IsAvailable with false as
        /// the alternative value.
        /// </summary>
        [Serializable]
        internal sealed class AvailabilityBinder : FSharpFunc<string, JsonParser<AccPrdTypes>>
        {
            public int _arg1;

            internal AvailabilityBinder(int _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<AccPrdTypes> Invoke(string _arg2)
            {
                return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(JsonParseUtil.op_LessBarGreater<bool>(), atAs<bool>("IsAvailable", new BoolTokenConverter4()), false), new AccPrdTypesFactory(this._arg1, _arg2));
            }
        }

        /// <summary>
        /// First step of the AccPrdTypes chain: the int arrives already parsed, since this class
        /// does not read it. It reads Name through NameTokenTextConverter with "" as the
        /// alternative, so a number stored under Name still becomes invariant text.
        /// </summary>
        [Serializable]
        internal sealed class AccPrdNameBinder : FSharpFunc<int, JsonParser<AccPrdTypes>>
        {
            public override JsonParser<AccPrdTypes> Invoke(int _arg1)
            {
                return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), atAs<string>("Name", new NameTokenTextConverter()), ""), new AvailabilityBinder(_arg1));
            }
        }

        /// <summary>
        /// Applies the same null, invariant-culture and ToString rules as NameTokenTextConverter.
        /// </summary>
        [Serializable]
        internal sealed class InvariantTextConverter1 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        [Serializable]
        internal sealed class InvariantTextConverter2 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// This class and the six that follow, BoolTokenConverter6 to 11, perform the same explicit
        /// bool cast and can throw ArgumentException in the same way.
        /// </summary>
        [Serializable]
        internal sealed class BoolTokenConverter5 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter6 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter7 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter8 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter9 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter10 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenConverter11 : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Same text rules as NameTokenTextConverter: null gives "", and formattable values use the
        /// invariant culture.
        /// </summary>
        [Serializable]
        internal sealed class InvariantTextConverter3 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        [Serializable]
        internal sealed class InvariantTextConverter4 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same text rules as the other text converters; the field it is applied to is chosen by
        /// the caller's atAs key, not by this class.
        /// </summary>
        [Serializable]
        internal sealed class DividendReceiveTypeTextReader : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        [Serializable]
        internal sealed class AccountValueReader : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Text converter applied to MailAddress in MailAddressBinder; a null token gives "" and
        /// any other token is rendered as invariant text.
        /// </summary>
        [Serializable]
        internal sealed class InvariantTextConverter7 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                string result;
                if (value != null)
                {
                    IFormattable formattable = value as IFormattable;
                    result = formattable != null ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Last step of the AccMaster chain: holds fourteen earlier values, receives MailAddress as
        /// the fifteenth and builds AccMaster in the same order.
        /// </summary>
        [Serializable]
        internal sealed class AccMasterFactory : FSharpFunc<string, JsonParser<AccMaster>>
        {
            /// <summary>
            /// These fields follow AccMaster's leading constructor parameters in order: two
            /// strings, seven booleans, three strings, the product-type array and one more string.
            /// Swapping two fields of the same type would still compile but would assign the data
            /// to the wrong members.
            /// </summary>
            public string _arg1;

            public string _arg2;

            public bool _arg3;

            public bool _arg4;

            public bool _arg5;

            public bool _arg6;

            public bool _arg7;

            public bool _arg8;

            public bool _arg9;

            public string _arg10;

            public string _arg11;

            public string _arg12;

            public AccPrdTypes[] _arg13;

            public string _arg14;

            internal AccMasterFactory(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9, string _arg10, string _arg11, string _arg12, AccPrdTypes[] _arg13, string _arg14)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
            }

            public override JsonParser<AccMaster> Invoke(string _arg15)
            {
                // AccMaster takes an F# list, so _arg13 is copied into one with
                // ArrayModule.ToList. An empty array gives an empty list, and a null array makes
                // ToList throw ArgumentNullException.
                return jparser.Return(new AccMaster(this._arg1, this._arg2, this._arg3, this._arg4, this._arg5, this._arg6, this._arg7, this._arg8, this._arg9, this._arg10, this._arg11, this._arg12, ArrayModule.ToList<AccPrdTypes>(this._arg13), this._arg14, _arg15));
            }
        }

        /// <summary>
        /// Second-to-last step: holds thirteen values, receives the fourteenth from the preceding
        /// parser and reads MailAddress.
        /// </summary>
        [Serializable]
        internal sealed class MailAddressBinder : FSharpFunc<string, JsonParser<AccMaster>>
        {
            public string _arg1;

            public string _arg2;

            public bool _arg3;

            public bool _arg4;

            public bool _arg5;

            public bool _arg6;

            public bool _arg7;

            public bool _arg8;

            public bool _arg9;

            public string _arg10;

            public string _arg11;

            public string _arg12;

            public AccPrdTypes[] _arg13;

            internal MailAddressBinder(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9, string _arg10, string _arg11, string _arg12, AccPrdTypes[] _arg13)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
            }

            public override JsonParser<AccMaster> Invoke(string _arg14)
            {
                // MailAddress is read with "" as the alternative value and becomes the final
                // AccMaster argument; all fourteen carried values are forwarded unchanged to
                // AccMasterFactory.
                return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), atAs<string>("MailAddress", new InvariantTextConverter7()), ""), new AccMasterFactory(this._arg1, this._arg2, this._arg3, this._arg4, this._arg5, this._arg6, this._arg7, this._arg8, this._arg9, this._arg10, this._arg11, this._arg12, this._arg13, _arg14));
            }
        }
    }
}
