// Stand-in for the trading server (see TradingServerStandIn.cs): the market requests.
using System.Collections.Specialized;
using System.Net;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>The reply to a market request named name, or null when it is not one.</summary>
        string MarketReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            switch (name)
            {
                default:
                    return null;
            }
        }
    }
}
