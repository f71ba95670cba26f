/*
 * View model of the popup that shows the account's current NISA classification and offers a switch
 * to the other account type. OnActivate starts two server calls together: getCurType builds the
 * classification label from GetNisaOpenAccount, and a separate request loads account info. The
 * current-account subject drives the change button's label, and canExecute records whether the
 * label fetch succeeded.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class SetJrNISAVM : ViewModelBase
    {
        /// <summary>
        /// Each new value of _curAccSub is turned into the change button's label through
        /// NextAccountTypeLabelFunc.
        /// </summary>
        internal CommonUtil.Subject<int> _curAccSub = new CommonUtil.Subject<int>();
        internal CommonUtil.Subject<string> _typeNameSub = new CommonUtil.Subject<string>();
        /// <summary>
        /// Set to true only after getCurType has built a label, and set back to false on either
        /// kind of failure.
        /// </summary>
        internal bool canExecute = false;
        internal CommonUtil.Subject<string> _message = new CommonUtil.Subject<string>();
        internal ICommand _closeCmd = null;
        internal ModelCommonUtil.OPTBtnVM _changeBtnVM = null;

        /// <summary>
        /// The switch between the general and the Junior NISA account: the account's NISA state
        /// (GetNisaOpenAccount) shown, a button to the other type (GetAccountInfo's
        /// AccountMaster.IsJrNISAAccount tells the current one) that posts SetAccountType, and a
        /// back button that does nothing while a switch runs.
        /// </summary>
        public SetJrNISAVM()
        {
            var labelSub = new CommonUtil.Subject<string>("");
            // labelSub starts empty, so the button shows no text until _curAccSub first changes.
            _curAccSub.Changed += (s, v) => labelSub.Value = new Trading.Orders.SetJrNisaSupport.NextAccountTypeLabelFunc().Invoke(v);
            _changeBtnVM = new ModelCommonUtil.OPTBtnVM(labelSub, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Trading.Orders.SetJrNisaSupport.DelayedSetAccountType { @this = this }));
            _closeCmd = Core.VmUtil.toCmd(new Trading.Orders.SetJrNisaSupport.CanExecutePredicate { @this = this },
                new Trading.Orders.SetJrNisaSupport.ClosePopupOnExecute { @this = this, postVMsg = new Trading.Orders.SetJrNisaSupport.PostVMsgFunc(this) }).Item1;
        }

        public override void OnActivate()
        {
            getCurType();
            // getCurType returns to this method at its first await, so both requests are in flight
            // together and may finish in either order.
            FSharpAsync.StartImmediate(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Trading.Orders.SetJrNisaSupport.LoadAccountInfoRequest { @this = this }), null);
        }

        public CommonUtil.Subject<string> TypeNameSub
        {
            get { return _typeNameSub; }
        }

        public ModelCommonUtil.OPTBtnVM ChangeBtnVM
        {
            get { return _changeBtnVM; }
        }

        public CommonUtil.Subject<string> Message
        {
            get { return _message; }
        }

        public ICommand CloseCmd
        {
            get { return _closeCmd; }
        }

        /// <summary>
        /// What GetNisaOpenAccount tells: Account (an OLE date; -1 when no opening year qualifies)
        /// and Date.
        /// </summary>
        internal sealed class NisaOpenAccount
        {
            internal double Account;
            internal DateTime Date;
        }

        /// <summary>
        /// Asks the server for the NISA opening state. A failed request throws, which getCurType
        /// reports as a failed exchange.
        /// </summary>
        internal FSharpAsync<NisaOpenAccount> Server_GetNisaOpenAccount()
        {
            // The requester is resolved anew on each call.
            var restReq = (Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(Services.IRestRequester));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                restReq.Request(System.Net.Http.HttpMethod.Get, "GetNisaOpenAccount", "", false, null),
                FuncConvert.FromFunc<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<NisaOpenAccount>>(res =>
                {
                    // Any result other than Success is thrown with its text, so the failure
                    // reaches getCurType's catch through StartAsTask.
                    if (!(res is CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>.Success ok))
                        throw new InvalidOperationException("GetNisaOpenAccount: " + res);
                    // Account and Date are converted straight from the JSON fields; a field of the
                    // wrong kind throws here as well.
                    var noa = new NisaOpenAccount { Account = (double)ok.Item["Account"], Date = (DateTime)ok.Item["Date"] };
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(noa);
                }));
        }

        internal async void getCurType()
        {
            try
            {
                var noa = await FSharpAsync.StartAsTask(this.Server_GetNisaOpenAccount(), null, null);
                string noaS = noa.Date.ToLongDateString();
                string pre;
                // The checks run in order against today's OLE date. With Account = now - 100, the
                // first test holds and the general NISA label is used. With now - 120.5, only the
                // second test holds. Below now - 121, the taxed label is used.
                if (noa.Account == -1)
                {
                    pre = $"口座開設年資格なし（{noaS}）";
                }
                else if (noa.Account + 120 >= DateTime.Now.ToOADate())
                {
                    pre = $"一般NISA（{noaS}）";
                }
                else if (noa.Account + 121 >= DateTime.Now.ToOADate())
                {
                    pre = $"ジュニアNISA（{noaS}）";
                }
                else
                {
                    pre = $"課税（{noaS}）";
                }
                string typeNameStr = $"現在の口座区分　：　{pre}";
                _typeNameSub.Value = typeNameStr;
                canExecute = true;
            }
            catch (NullReferenceException e)
            {
                canExecute = false;
                Log.logF.Invoke(Log.LogType.LTINFO, "口座開設年がnullのよう" + e.Message);
            }
            catch (Exception e)
            {
                // Any other failure replaces the label with a failed-exchange message.
                string typeNameStr = "口座開設年取得通信失敗";
                _typeNameSub.Value = typeNameStr;
                canExecute = false;
                Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            }
        }
    }
}
