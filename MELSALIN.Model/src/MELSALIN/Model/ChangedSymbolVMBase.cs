/*
 * Loads a list of changed securities of one chosen kind from a REST endpoint and shows it as
 * key/value rows. Activation reads the current kind from the kind subject and sends a sorted query
 * through the shared view model held in @this, passing a forwarder built on this instance as the
 * response handler. convF turns a JSON response into the key/value list, rebuilds the display list
 * from it and flags whether anything was found. The constructor sets none of the fields, so @this,
 * secT, queryPrefix, exNameParser and the subjects must be assigned before activation or parsing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Collections;
using System.Windows.Input;
using MELSALIN.Common;
using static MELSALIN.Model.RestUtil;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using Trading.Orders;

namespace MELSALIN.Model 
{
    [Serializable]
    public class ChangedSymbolVMBase : ListKVVM
    {
        internal SecT secT;
        internal FSharpRef<ChangedSymbolVMBase> @this;
        internal string ctStr;
        internal string queryPrefix;

        #region exTran

        internal Subject<SecT> _secTSub; 
        internal Subject<ChgSymApiT> _chgSymApiTSub; 
        internal FSharpList<Tuple<string, ChgSymApiT>> _apiLst; 
        internal Subject<Tuple<string, ChgSymApiT>> _apiPickSub; 
        internal OPTBtnVM _apiPickBtn;
        internal ObservableCollection<KVOwner> _dispList; 
        internal Subject<bool> _nothingVisSub;
        internal JsonParser<Tuple<string, string>> exNameParser;


        public ObservableCollection<KVOwner> DispList { get { return this._dispList; } }
        public Subject<ChgSymApiT> ChgSymApiTSub { get { return this._chgSymApiTSub; } }
        public OPTBtnVM ApiPick { get { return this._apiPickBtn; } }
        public Subject<bool> NothingVisSub { get { return this._nothingVisSub; } }
        public Subject<SecT> SecTSub { get { return _secTSub; } }

        /// <summary>
        /// The base starts with a single "ResultList" key holding an empty sequence, which convF
        /// later reads back as ResultList.
        /// </summary>
        public ChangedSymbolVMBase()
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
        }

        /// <summary>
        /// Each activation reloads, using whichever kind the kind subject holds at that moment.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
            this.RequestChangedSymbols(_chgSymApiTSub.Value);
        }
        /// <summary>
        /// Maps each kind to its endpoint name; a value with no case gives an empty string.
        /// </summary>
        internal string apiTtoApi(ChgSymApiT chgSymApiT)
        {
            switch(chgSymApiT)
            {

                case  ChgSymApiT.IPO :
                    return "IPOSymbol";
                     
                case  ChgSymApiT.ExTran :
                    return  "StockExchangeTransfer";
                        
                case  ChgSymApiT.Finance :
                        return  "ChangedFinanceSymbol";
                       
                case  ChgSymApiT.Stable :                       
                        return  "StableSymbol";
                        
                case ChgSymApiT.Mergered :
                        return  "MergeredSymbol";
                        
                case  ChgSymApiT.Capital :
                        return  "ChangedCapitalSymbol";
                        
                case  ChgSymApiT.ChangedUnit :
                        return  "ChangedUnitSymbol";
                        
                case  ChgSymApiT.Listing :
                        return  "ChangedListingSymbol";
                        
                case  ChgSymApiT.ListSuspension :
                        return  "ListingSuspensionSymbol";
                        
                case  ChgSymApiT.ListDelay :
                        return  "ListingDelaySymbol";
                       
                case  ChgSymApiT.BizName :
                        return  "ChangedBusinessNameSymbol";
                        
                case  ChgSymApiT.Delist :
                        return  "DelistedSymbol";
                        
                case  ChgSymApiT.Supervis :
                        return  "SupervisionSymbol";
                        
                case  ChgSymApiT.CodeChange :
                        return  "SymbolCodeChange";
                        
                case  ChgSymApiT.SpinOff :
                        return  "SpinOffSymbol";
                        
                case  ChgSymApiT.DivStocks :
                        return  "DividendStocks";
                        
                case  ChgSymApiT.NewMergered :
                        return  "NewMergeredSymbol";                 
                        
                default:
                        return string.Empty;
            }
        }


        /// <summary>
        /// Joins the first item of each pair with commas, so [("A", x), ("B", y)] gives "A,B"; an
        /// empty array gives "-", and a null array throws on Length.
        /// </summary>
        internal string getExStr<a>(Tuple<string, a>[] lst)
        {

            if (lst.Length > 0)
            {
                return string.Join(",", SeqModule.Map(new SymbolChangeHelpers.TupleFirstSelector<a>(), lst));
            }
            else
            {
                return "-";
            }
        }
        /// <summary>
        /// Builds a parser for one changed-symbol object: it reads "ExchangeDivisions" as an array,
        /// parsing each element with exNameParser, and hands the pairs with secT to
        /// ListedDivisionsParser to produce a four-string tuple.
        /// </summary>
        internal JsonParser<Tuple<string, string, string, string>> chgSymParser(SecT secT)
        {
            var divisions = parseAt("ExchangeDivisions", arrayAs(this.exNameParser));

            // An empty array is given to <|> as the alternative to the divisions parser before
            // binding.
            return jparser.Bind<Tuple<string, string>[], Tuple<string, string, string, string>>
                (
                    op_LessBarGreater<Tuple<string, string>[]>()
                        .Invoke(divisions)
                        .Invoke(new Tuple<string, string>[] { }),
                    new SymbolChangeHelpers.ListedDivisionsParser(this, secT)
                );
        }
        /// <summary>
        /// Fills the key/value list from the response token, using ChangedSymbolObjectParser to
        /// turn each object into pairs.
        /// </summary>
        internal void convF(JToken jt)
        {
            this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(new SymbolChangeHelpers.ChangedSymbolObjectParser(this)), MapModule.Empty<string, ICommand>(), true);            
            // Clearing first keeps rows from an earlier response out of the rebuilt display list.
            this._dispList.Clear();
            var source= this.@this.contents.ResultList;
            var dispList= this._dispList;
            SeqModule.Iterate(new SymbolChangeHelpers.KVOwnerCollectionAdder(dispList), source);
            // True when the response gave no rows, false otherwise.
            this._nothingVisSub.Value = this.@this.contents.ResultList.Count == 0;            
        }
        internal void RequestChangedSymbols(ChgSymApiT apiT)
        {

            var @this = this.@this.contents;
            // Loading state is reset before the request is sent.
            @this.LoadingVM.Init();           
            string reverse;
            // Delisted and newly merged kinds sort newest first; all others sort ascending.
            switch (apiT)
            {
                case ChgSymApiT.Delist: reverse = "desc";
                    break;
                case ChgSymApiT.NewMergered: reverse = "desc";
                    break;
                default: reverse = "asc";
                    break;
            }
            // For Delist this gives queryPrefix followed by "&_orderby=ApplyDayFrom desc".
            string sortK = queryPrefix + PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("&_orderby=ApplyDayFrom %s")).Invoke(reverse);
            // The endpoint path combines the security type with the endpoint name; an unmapped
            // kind passes an empty name.
            string apiStr = modReqBySecT.Invoke(this.secT, this.apiTtoApi(apiT));
            // Sends the request once with no polling; a later reload needs another activation or
            // call.
            this.@this.contents.RequestWithUrl(QueryParam.NewQ(sortK), new SymbolChangeHelpers.ConvFForwarder(this), PollingMode.NoPolling, apiStr, FSharpOption<bool>.Some(true));            
        }
        #endregion
    }
}
