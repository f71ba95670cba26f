/*
 * Wraps C# callbacks as F# function values so they can be passed to F# code, and builds a JSON
 * parser that produces a Ticket. Each callback class keeps its captured values in fields, often a
 * SymbolInfoContainerVM, and forwards Invoke to one call on them. The parser classes chain through
 * jparser.Bind. A string leads to reading "Exchange", then "SecurityType", and the last step
 * returns a Ticket built from all three values. Converters turn JSON tokens into strings, or into
 * enum values through an int cast.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;

using FSharpUnit = Microsoft.FSharp.Core.Unit;
using BaseDef = MELSALIN.Model.BaseDef;


namespace Trading.Orders
{
    using MELSALIN.Model.BaseDef;

    internal static class SymbolCallbacks
    {
        /// <summary>
        /// Posts any view message through GlobalDef.postVMsg, with the sender fixed when the
        /// handler is constructed.
        /// </summary>
        internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            public SymbolInfoContainerVM sender;
            internal PostViewMessageHandler(SymbolInfoContainerVM sender)
            {
                this.sender = sender;
            }
            public override FSharpUnit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(this.sender, vMsg);
                // At runtime F# represents unit as null, so returning null is the unit result; the
                // other callbacks here do the same.
                return null;
            }
        }
        internal sealed class OrderTypeOverwrapHandler :  FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            public SymbolInfoContainerVM @this;
            public MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub;
            public override FSharpUnit Invoke(object _arg1)
            {
                // The argument is ignored. The current ticket in ticketRef and the subject's
                // current Value are read at call time, so the overlay reflects state when it is
                // opened, not when the handler was built.
                return this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(this.@this.ticketRef.contents, this.enable2WaySub.Value, null), new BottomOverwrapVM()));
            }
        }
        internal sealed class RequestInvoker : FSharpFunc<FSharpUnit, FSharpUnit>
        {
            public MELSALIN.Model.SymbolInfoContainerVM @this;
            /// <summary>
            /// Ignores its unit argument and asks the view model to request symbol info again.
            /// </summary>
            public override FSharpUnit Invoke(FSharpUnit _arg3)
            {
                this.@this.RequestSymbolInfo();
                return null;
            }
        }
        internal sealed class SafJsonHandler : Microsoft.FSharp.Core.FSharpFunc<JToken, Microsoft.FSharp.Core.Unit>
        {
            public SymbolInfoContainerVM @this;
            public override FSharpUnit Invoke(JToken jt)
            {
                this.@this.convSAF(jt);
                return null;
            }
        }
        /// <summary>
        /// Ignores its argument and does nothing, for places that need an F# unit-to-unit function.
        /// </summary>
        internal sealed class NoOpUnitFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            internal NoOpUnitFunc()
            {
            }
            public override FSharpUnit Invoke(FSharpUnit _arg2)
            {
                return null;
            }
        }
        internal sealed class FJsonHandler : FSharpFunc<JToken, FSharpUnit>
        {
            public SymbolInfoContainerVM @this;
            public override FSharpUnit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
        internal sealed class PJsonHandler : FSharpFunc<JToken, FSharpUnit>
        {
            public SymbolInfoContainerVM @this;
            public override FSharpUnit Invoke(JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }
    }
}

namespace MELSALIN.Model
{
    using BaseDef;

    using Trading.Orders;

    public static class SymbolListUtil
    {
        /// <summary>
        /// Reads SymbolListParsers.SymbolTicketParser again on each access.
        /// </summary>
        public static JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.Ticket> ticketParser
        {
            get
            {
                return SymbolListParsers.SymbolTicketParser;
            }
        }
        
        internal sealed class StringValueConverter : FSharpFunc<JToken, string>
        {
            internal StringValueConverter()
            {
            }
            /// <summary>
            /// A JValue implements IFormattable, so a scalar is formatted with the invariant
            /// culture; for example, a decimal 1.5 gives "1.5" under any locale. Other tokens fall
            /// back to ToString, and a null reference gives "".
            /// </summary>
            public override string Invoke(JToken value)
            {
                object obj2 = value;
                if (obj2 != null)
                {
                    IFormattable formattable;
                    object obj3 = obj2;
                    if ((formattable = obj3 as IFormattable) != null)
                    {
                        IFormattable formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object obj4 = obj3;
                    return obj4.ToString();
                }
                return "";
            }
        }
        internal sealed class ExchangeConverter : FSharpFunc<JToken, ExchangeCode>
        {
            internal ExchangeConverter()
            {
            }
            public override ExchangeCode Invoke(JToken x)
            {
                // Uses the explicit JToken-to-int conversion, then casts to the enum. An int that
                // matches no named member still yields an enum value without an error.
                return (ExchangeCode)(int)x;
            }
        }
        internal sealed class SecurityKindConverter : FSharpFunc<JToken, SecT>
        {
            internal SecurityKindConverter()
            {
            }
            public override SecT Invoke(JToken x)
            {
                // Same int-then-enum cast as the exchange converter, here for the security kind.
                return (SecT)(int)x;
            }
        }
        /// <summary>
        /// Last step of the chain. For example, the captured string "ABC", exchange 3 and security
        /// type 1 give Return(Ticket((SecT)1, "ABC", (ExchangeCode)3)).
        /// </summary>
        internal sealed class SecurityTicketBuilder : FSharpFunc<SecT, JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.Ticket>>
        {
            public String _arg1;
            public ExchangeCode _arg2;
            internal SecurityTicketBuilder(string _arg1, ExchangeCode _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }
            public override JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.Ticket> Invoke(SecT _arg3)
            {
                return JsonParseUtil.jparser.Return(new MELSALIN.Model.BaseDef.Ticket(_arg3, _arg1, _arg2));
            }
        }
        /// <summary>
        /// First step of the chain: given the string, it reads "Exchange" from the current JSON and
        /// passes the converted code, along with the string, to ExchangeTicketParser.
        /// </summary>
        internal sealed class ExchangeTicketBinder : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.Ticket>>
        {
            internal ExchangeTicketBinder()
            {
            }
            public override JsonParseUtil.JsonParser<Ticket> Invoke(string _arg1)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Exchange", new SymbolListUtil.ExchangeConverter()), new SymbolListUtil.ExchangeTicketParser(_arg1));
            }
        }
        /// <summary>
        /// Middle step of the chain: reads "SecurityType" after the exchange has been read, then
        /// passes the captured string and exchange to SecurityTicketBuilder.
        /// </summary>
        internal sealed class ExchangeTicketParser : Microsoft.FSharp.Core.FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.Ticket>>
        {
            public String _arg1;
            internal ExchangeTicketParser(string _arg1)
            {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<Ticket> Invoke(ExchangeCode _arg2)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SecurityType", new SymbolListUtil.SecurityKindConverter()), new SymbolListUtil.SecurityTicketBuilder(_arg1, _arg2));
            }
        }
    }
}
