using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using Trading.Orders;
using static MELSALIN.Model.JsonParseUtil;

namespace MELSALIN.Model
{
    public partial class MailSettingVM
    {
        /// <summary>
        /// The mail notice settings. visibleMailTypes (null: all) limits the items shown. The three
        /// tab buttons switch MailType between the genbutsu, shinyou and other lists. "MailInfo"
        /// replies read as MailInfoParam[0].MailTypes[{Type, Enable}], the form the send renders;
        /// "GetLoginInformSetting" replies as SuccessInform plus ResultList.FailureInform.
        /// </summary>
        public MailSettingVM(FSharpOption<string[]> visibleMailTypes)
        {
            this.visibleMailTypes = visibleMailTypes;
            this.postVMsg = new MailSettingHelpers.PostViewMessageHandler(this);
            this._execSub = new CommonUtil.Subject<bool>(false);
            this._execUSSub = new CommonUtil.Subject<bool>(false);
            this._visibleMailTypeSet = visibleMailTypes == null ? SetModule.Empty<string>() : SetModule.OfArray(visibleMailTypes.Value);
            // The address shown and sent is the signed-in account's (its AccountMaster's MailAddress).
            this._address = new CommonUtil.Subject<string>(MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUser is User.AccUser acc ? acc.accAttr.MailAddress : "");
            this._loginInformFlag = new CommonUtil.Subject<bool>(true);
            // The server's mail types of cash and of margin trades.
            this._genbutsuList = this.mailTypeFilter(new[] { item("約定通知", "Execution"), item("注文失効通知", "OrderExpire") });
            this._shionyouList = this.mailTypeFilter(new[] { item("追証発生通知", "MarginCall") });
            // The login notices are the only mail types the code names (SuccessOrFailureFilter).
            this._otherList = this.mailTypeFilter(new[] { item("ログイン成功通知", "SuccessInform"), item("ログイン失敗通知", "FailureInform") });
            this._hiddenList = new Items.ObservableItems<MailSettingItem>(new MailSettingItem[0]);
            this._mailType = new CommonUtil.Subject<MailSettingType>(MailSettingType.Genbutsu);
            this._bvms = ListModule.OfArray(new[] { tabBtn("現物", MailSettingType.Genbutsu), tabBtn("信用", MailSettingType.Shinyou), tabBtn("その他", MailSettingType.Other) });
            JsonParser<Tuple<string, bool>> typeParser = jparser.Bind<string, Tuple<string, bool>>(atAs<string>("Type", new MailSettingHelpers.JTokenToText()), new MailSettingHelpers.EnableFlagParser());
            JsonParser<FSharpList<Tuple<string, bool>>> typesParser = jparser.Bind<Tuple<string, bool>[], FSharpList<Tuple<string, bool>>>(parseAt<Tuple<string, bool>[]>("MailTypes", arrayAs<Tuple<string, bool>>(typeParser)), new MailSettingHelpers.TupleArrayToListParser());
            this.parser = jparser.Bind<FSharpList<Tuple<string, bool>>[], FSharpList<Tuple<string, bool>>>(parseAt<FSharpList<Tuple<string, bool>>[]>("MailInfoParam", arrayAs<FSharpList<Tuple<string, bool>>>(typesParser)), new MailSettingHelpers.FirstListSelector());
            JsonParser<Tuple<string, bool>> success = jparser.Bind<bool, Tuple<string, bool>>(atAs<bool>("SuccessInform", new MailSettingHelpers.JTokenBoolReader()), new MailSettingHelpers.SuccessInformBuilder());
            JsonParser<Tuple<string, bool>> failure = jparser.Bind<bool, Tuple<string, bool>>(atAs<bool>("FailureInform", new MailSettingHelpers.JTokenFlagReader()), new MailSettingHelpers.FailureInformBuilder());
            this.parserFromLoginInform = jparser.Bind<Tuple<string, bool>, FSharpList<Tuple<string, bool>>>(success, new MailSettingHelpers.ResultListParser(failure));
        }

        static MailSettingItem item(string title, string mtype) =>
            new MailSettingItem { title = title, switchable = true, enable = new CommonUtil.Subject<bool>(false), mtype = mtype };

        /// <summary>A tab button, on while MailType is t; pressing it selects t.</summary>
        ModelCommonUtil.OPTBtnVM tabBtn(string name, MailSettingType t)
        {
            var btn = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(name), FuncConvert.FromAction<Unit>(_ => this._mailType.Value = t));
            btn._onSub.Value = this._mailType.Value == t;
            this._mailType.Changed += (s, v) => btn._onSub.Value = v == t;
            return btn;
        }
    }
}
