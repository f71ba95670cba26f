/*
 * Builds the view model behind a tab reordering popup. Tabs flagged AvoidTaoOrderEdit are held
 * back, and the rest are wrapped as TabOrderItem entries and given to a ListEditorVM. Each time
 * the edited list changes, SetIsMainTab recomputes which positions count as main tabs. OkCommand
 * saves the new order and applies it through ViewMgr, with the held-back tabs appended at the end,
 * and then asks for the popup to close. CancelCommand only posts the close message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
//
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Common;

using Observable = System.Reactive.Linq.Observable;

using Xamarin.Forms;
using System.Runtime.CompilerServices;
using AppCommon.Util;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Trading;
using Trading.Chart;
using Microsoft.FSharp.Collections;
using FFImageLoading.Forms;

namespace AppCommon.Views {
    public class TabOrderItem {
        /// <summary>
        /// Set by position in the edited list rather than by the tab itself, so it moves with the
        /// item when the user reorders.
        /// </summary>
        public CommonUtil.Subject<bool> IsMainTabSub { get; set; }
        public TabInfo TabInfo { get; set; }
    }
    public class TabOrderEditVM : ViewModelBase {
        ListEditorVM _editorVM;
        public Command OkCommand { get; set; }
        public Command CancelCommand { get; set; }
        public ListEditorVM EditorVM { get { return _editorVM; } }
        public TabOrderEditVM(TabInfo[] tabs) {
            var items = tabs.Where(t => !t.AvoidTaoOrderEdit).Select(t => new TabOrderItem() {
                IsMainTabSub = new CommonUtil.Subject<bool>(false),
                TabInfo = t,
            }).ToArray();
            // These tabs never reach the editor, and on OK they are placed after every edited tab,
            // whatever their original position.
            var avoidTabs = tabs.Where(t => t.AvoidTaoOrderEdit);
            _editorVM = new ListEditorVM(items);

            // Recomputed on every edit so the flags keep matching the current order.
            _editorVM.EditedItemsSub.Changed += (sender, e) => SetIsMainTab();
            SetIsMainTab();

            // Guards against a second OK tap while the save is awaiting; the canExecute predicate
            // reads the same flag.
            var setting = false;
            OkCommand = new Command(
                async () => {
                    if (setting) return;
                    try {
                        setting = true;
                        OkCommand.ChangeCanExecute();
                        var viewMgr = MELSALIN.Services.resolve<ViewMgr>();
                        // Edited order first, then the held-back tabs, so the saved key list and
                        // the applied tabs agree.
                        var tabInfos = _editorVM.EditedItemsSub.Value.Select(o => ((TabOrderItem)o).TabInfo).Concat(avoidTabs).ToArray();
                        ModelCommonUtil.writeTabs(tabInfos.Select(t => t.TabKey).ToArray());
                        viewMgr.SetTabs(tabInfos, null, new List<TabInfoEx>(), true);

                        await GlobalDef.reqReplyVMsg(this, ViewMessage.VMClosePopup).StartAsTask();
                    } catch (Exception e) {
                        // If anything fails, the close request is skipped and the popup stays open
                        // with the error shown.
                        await UIUtil.ShowAlert("", e.ToString(), "OK");
                    } finally {
                        setting = false;
                        OkCommand.ChangeCanExecute();
                    }
                }, () => !setting);

            CancelCommand = new Command(() => {
                GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
            });
        }

        void SetIsMainTab() {
            Enumerable.Range(0, _editorVM.EditedItemsSub.Value.Length).ForEach(i => {
                var sub = ((TabOrderItem)_editorVM.EditedItemsSub.Value[i]).IsMainTabSub;
                var viewMgr = MELSALIN.Services.resolve<ViewMgr>();
                // If the limit were 4, indices 0 to 3 become true and every later index becomes
                // false; the limit depends on whether ViewMgr uses a "more" tab.
                var bl = i < (viewMgr.UseMoreTab ? Constants.NonMoreTabNum : Constants.TabNum);
                // Written only when the value differs.
                if (sub.Value != bl) {
                    sub.Value = bl;
                }
            });
        }
    }
}
