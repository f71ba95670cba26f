/*
 * Builds the company-profile tab of a symbol as a list of titled rows. Activation calls
 * RequestCompanyInfo, which clears the rows and sends one GetCompanyInfo request for the ticket's
 * code. The reply goes to convF, which hands it to the base key-value list and then walks _rowType
 * with a row builder to fill _itemList. Each row keeps a title, a value, a type and an optional
 * URL, and it offers a link command only when that URL is non-empty.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;

namespace MELSALIN.Model {
    [Serializable]
    public partial class EnterpriseInfoRowVM : ViewModelBase {
      /// <summary>
      /// Row state is fixed at construction, and the properties below only read it.
      /// </summary>
      readonly string title,
                      value;
      /// <summary>
      /// Kept internal so it can be read elsewhere in the assembly; a null or empty value means the
      /// row has no link.
      /// </summary>
      internal readonly string url;
      readonly EIRowType eirType;

      public EnterpriseInfoRowVM(string title, string value, EIRowType eirType, string url) {
        this.title = title;
        this.value = value;
        this.eirType = eirType;
        this.url = url;
      }

      public string Title => title;

      public string Value => value;

      public EIRowType Type => eirType;

      public FSharpOption<ICommand> LinkCmd {
        get {
          // F# represents None as null, so a row without a URL gives the view no command;
          // otherwise a new command wrapping this row is built on every read.
          if (string.IsNullOrEmpty(url)) return null;
          else return FSharpOption<ICommand>.Some(VmUtil.toEverCmd(new Trading.Orders.EnterpriseInfoHandlers.OpenUrlHandler { @this = this }));
        }
      }
    }

    [System.Serializable]
    public class EnterpriseInfoVM : ListKVVM, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        //公開

        /// <summary>
        /// The company-profile tab of the symbol in ticket: the reply's "ResultList" holds the
        /// profile values the rows are built from; ticket, symbolInfoVM and enable2WaySub are
        /// shared with the container's other tabs.
        /// </summary>
        public EnterpriseInfoVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, CommonUtil.Subject<bool> enable2WaySub)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.enable2WaySub = enable2WaySub;
            // The instance is wrapped in a ref cell, and convF and convpF reach the base list
            // through it rather than through this.
            this.@this = new FSharpRef<EnterpriseInfoVM>(this);
            this.postVMsg = new Trading.Orders.EnterpriseInfoHandlers.EnterpriseMessagePoster(this);
        }

        public override void OnActivate()
        {
            // Every activation fetches again, so the rows reflect the latest reply instead of an
            // earlier one.
            RequestCompanyInfo();
        }

        public override bool HaveToLogin() => true;

        //非公開

        readonly FSharpRef<Ticket> ticket;
        readonly SymbolInfoExVM symbolInfoVM;
        readonly CommonUtil.Subject<bool> enable2WaySub;
        internal readonly FSharpRef<EnterpriseInfoVM> @this;
        readonly FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// rowTypeの定義: (key in GetCompanyInfo's ResultList, title, type), in the order shown
        /// </summary>
        readonly FSharpList<Tuple<string, string, EIRowType>> _rowType = ListModule.OfArray(new[] {
            new Tuple<string, string, EIRowType>("Description", "会社概要", EIRowType.Text),
            new Tuple<string, string, EIRowType>("EstablishedDate", "設立日", EIRowType.Date),
            new Tuple<string, string, EIRowType>("ListedDate", "上場日", EIRowType.Date),
            new Tuple<string, string, EIRowType>("EzTradableValue", "最低購入金額", EIRowType.Amount),
            new Tuple<string, string, EIRowType>("HaitouRimawari", "配当利回り", EIRowType.Rate),
            new Tuple<string, string, EIRowType>("HomePage", "ホームページ", EIRowType.URL) });

        //外部公開データソース

        internal readonly ObservableCollection<EnterpriseInfoRowVM> _itemList = new ObservableCollection<EnterpriseInfoRowVM>();
        public ObservableCollection<EnterpriseInfoRowVM> ItemList => _itemList;

        //表示操作

        internal void convF(JToken jt)
        {
            // The whole reply goes to the base key-value list before any row is built, with no
            // renames, a null argument, an empty command map and the final flag true.
            @this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
            var rowType = _rowType;

            // Rows follow _rowType order, not response order; a key missing from the response
            // yields no row.
            SeqModule.Iterate(new Trading.Orders.EnterpriseInfoHandlers.EnterpriseRowBuilder { @this = this }, rowType);
        }

        internal void convpF(JToken jt)
        {
            // Only the first entry of ResultList is used; for an empty list First is null, so null
            // is what reaches setFromJO.
            var jo = (JObject)((JArray)jt["ResultList"]).First;
            var @this2 = @this.contents;
            var symbolInfoVM2 = symbolInfoVM;

            SymbolDetailUtil.setFromJO(@this2, symbolInfoVM2, false, jo);
        }

        internal void RequestCompanyInfo()
        {
            // Clearing first keeps rows from an earlier reply, or from another symbol, from
            // staying next to the new ones.
            _itemList.Clear();
            // For a ticket code of 7203 the query string is "Symbol=7203".
            var param = "Symbol=" + ticket.contents.ticketCode;
            // The endpoint path is picked from the ticket's security type.
            var url_ = ModelCommonUtil.modReqBySecT.Invoke(ticket.contents.securityType, "GetCompanyInfo");
            FSharpFunc<JToken, Unit> mangeFunctions() {
                var f = FSharpFunc<JToken, Unit>.FromConverter(jt => { convF(jt); return null; });
                return f;
            }

            // NoPolling means one reply per call, and that reply is handled by convF through the
            // local function.
            @this.contents.RequestWithUrl(RestUtil.QueryParam.NewQ(param), mangeFunctions(), PollingMode.NoPolling, url_, FSharpOption<bool>.Some(true));
        }

        //ISymbolInfoAcceptableインターフェース実装
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType { get => SymbolInfoLayout.SILD; }

        //IDisplayRegisterAndOrderActionインターフェース実装
        void IDisplayRegisterAndOrderAction.Show() => postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(ticket.contents, enable2WaySub.Value, null), new BottomOverwrapVM()));
    }
}
