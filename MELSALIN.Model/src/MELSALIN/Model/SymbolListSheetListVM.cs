/*
 * Shows the user's symbol-list sheets as tabs and tracks which sheet is selected. buildSheetVMs
 * creates a tab container keyed by sheet number and publishes it through ContainerVMSub. It also
 * keeps _selectedShtIndex and the selected name in step with the container's selection. It runs at
 * construction and again after an edit. Activation re-selects the stored sheet and shows the coach
 * mark when needed, and deactivation turns both off. Dispose ends the login and sheet-list
 * subscriptions and then disposes the current container.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolListSheetListVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Passed unchanged to every sheet VM that makeSheetVM builds.
        /// </summary>
        internal FSharpFunc<Tuple<SymbolListSheetVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF;
        /// <summary>
        /// True between OnActivate and OnDeactivate; a rebuild while it is true selects the stored
        /// sheet at once.
        /// </summary>
        internal bool _isActivate;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal SymbolList.ISymbolListMgr _slMgr;
        internal FSharpEvent<Unit> _onSheetNameChanged;
        internal FSharpRef<bool> _canUse;
        internal MELSALIN.Common.CommonUtil.Subject<ViewContainerVM> _contVMSub;
        /// <summary>
        /// Sheet number, not list position, of the selected tab; its string form is the container
        /// key.
        /// </summary>
        internal int _selectedShtIndex;
        internal FSharpFunc<string, Unit> setSelectedShtName;
        /// <summary>
        /// Written only through setSelectedShtName.
        /// </summary>
        internal FSharpRef<string> _selectedShtName;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _canSelectorMenuSub;
        /// <summary>
        /// _d is the login subscription and _sMgrD the sheet-list subscription; Dispose ends both.
        /// </summary>
        internal IDisposable _d;
        internal IDisposable _sMgrD;
        internal CoachMark.CoachMarkNavigater coachMarkNavi;

        public SymbolListSheetListVM(FSharpFunc<Tuple<SymbolListSheetVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF)
        {
            this.onTapF = onTapF;
            _slMgr = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>();
            _onSheetNameChanged = new FSharpEvent<Unit>();
            postVMsg = new Trading.Orders.SymbolListParsers.ListMessagePoster(this);
            // Starts from whether the manager holds a sheet; each user the login manager announces
            // sets it again (below).
            _canUse = new FSharpRef<bool>(_slMgr.GetSymbolListSheetList().Length > 0);
            _contVMSub = new MELSALIN.Common.CommonUtil.Subject<ViewContainerVM>();
            _selectedShtName = new FSharpRef<string>("");
            setSelectedShtName = FuncConvert.FromAction<string>(name => _selectedShtName.contents = name);
            _canSelectorMenuSub = new MELSALIN.Common.CommonUtil.Subject<bool>();
            coachMarkNavi = new CoachMark.CoachMarkNavigater(CoachMark.CoachMarkPageType.SheetList);
            // Every user but OpenUser may use the list; only an account user gets the sheet
            // selector. A new user's sheets rebuild the container from the first sheet.
            _d = ObservableModule.Subscribe(new Trading.Orders.SymbolListParsers.UserCanUseHandler { @this = this, setCanUse = FuncConvert.FromAction<bool>(v => setProp(_canUse, "CanUse", v)) }, MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUserOb);
            _sMgrD = ObservableModule.Subscribe(new Trading.Orders.SymbolListParsers.RebuildSheetVMs { @this = this }, _slMgr.OnUserListChanged);

            // ***  ライフサイクル : コンストラクタ後 *** //
            buildSheetVMs(true);
        }

        // ***  UIからのイベントの処理 ： 通知的なもの *** //
        public override void OnActivate()
        {
            _isActivate = true;
            // With no container yet, only the flag and the coach mark change.
            ifContVMNotNull(FuncConvert.FromAction<ViewContainerVM>(contVM =>
            {
                contVM.OnDeactivate();
                contVM.ToSelectVM(_selectedShtIndex.ToString());
            }));
            coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            _isActivate = false;
            ifContVMNotNull(FuncConvert.FromAction<ViewContainerVM>(contVM => contVM.OnDeactivate()));
            coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

        public event FSharpHandler<Unit> OnSheetNameChanged
        {
            add
            {
                _onSheetNameChanged.Publish.AddHandler(value);
            }
            remove
            {
                _onSheetNameChanged.Publish.RemoveHandler(value);
            }
        }

        public bool CanUse
        {
            get
            {
                return _canUse.contents;
            }
        }

        public void ToShowSelectorMenu()
        {
            // The selector calls back with a tab key, which selectVM passes on to the container.
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                new SymbolListSheetSelectorVM(FuncConvert.FromAction<string>(vmKey => selectVM(vmKey))),
                new LeftOverwrapVM()));
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> CanSelectorMenuSub
        {
            get
            {
                return _canSelectorMenuSub;
            }
        }

        public void ToEditView()
        {
            // The edit popup's callback ignores its result and rebuilds with initial false, so the
            // stored sheet stays selected.
            postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(
                new SymbolListSheetEditVM(_selectedShtIndex,
                                          FuncConvert.FromAction<Tuple<int, string>>(result => buildSheetVMs(false)))));
        }

        // 銘柄リスト画面サマリーリロード用
        public void Reload()
        {
            ifContVMNotNull(FuncConvert.FromAction<ViewContainerVM>(contVM =>
                contVM.ToSelectVM(_selectedShtIndex.ToString())));
        }

        public MELSALIN.Common.CommonUtil.Subject<ViewContainerVM> ContainerVMSub
        {
            get
            {
                return _contVMSub;
            }
        }

        public string SelectedSheetName
        {
            get
            {
                return _selectedShtName.contents;
            }
        }

        // ***  ライフサイクル : Dispose *** //
        void IDisposable.Dispose()
        {
            _d.Dispose();
            _sMgrD.Dispose();
            disposeContVMIfNeedBe();
        }

        internal void updateSheetName()
        {
            // The name comes from the manager's sheet for the stored number; OnSheetNameChanged
            // listeners can then read it through SelectedSheetName.
            setSelectedShtName.Invoke(_slMgr.GetSymbolListSheet(_selectedShtIndex).Name);
            _onSheetNameChanged.Trigger(null);
        }

        internal VMInfo makeSheetVM(SymbolList.SymbolListSheet sht)
        {
            // The key is the sheet number as a string, which matches the keys given to ToSelectVM
            // elsewhere; the factory builds a new sheet VM on each call.
            int sheetIndex = sht.No;
            return new VMInfo(
                sheetIndex.ToString(),
                sht.Name.ToString(),
                FuncConvert.FromFunc<FSharpOption<JToken>, ViewModelBase>(_ => new SymbolListSheetVM(sht.No, sht.Name, onTapF)));
        }

        // ***  リソース解法 *** //
        internal void disposeContVMIfNeedBe()
        {
            // Null before the first build; after disposal the subject still holds the old
            // container until it is replaced.
            if (_contVMSub.Value != null)
            {
                ((IDisposable)_contVMSub.Value).Dispose();
            }
        }

        internal void ifContVMNotNull(FSharpFunc<ViewContainerVM, Unit> f)
        {
            if (_contVMSub.Value != null)
            {
                f.Invoke(_contVMSub.Value);
            }
        }

        internal void buildSheetVMs(bool initial)
        {
            // The predicate is always true, so this takes the first sheet, or None for an empty
            // list.
            FSharpOption<SymbolList.SymbolListSheet> firstSheet =
                ListModule.TryFind(FuncConvert.FromFunc<SymbolList.SymbolListSheet, bool>(sht => true),
                                   _slMgr.GetSymbolListSheetList());
            // Example: sheets numbered 2, 5 and 7 give 2; no sheets give 0.
            int sheet1stIndex = firstSheet == null ? 0 : firstSheet.Value.No;

            // Only an initial build resets to the first sheet; any other build keeps the current
            // number, so 5 stays 5.
            _selectedShtIndex = initial ? sheet1stIndex : _selectedShtIndex;

            // The old container is disposed before the new one replaces it in the subject.
            disposeContVMIfNeedBe();
            _contVMSub.Value =
                new ViewContainerVM(
                    "SymbolSheetList",
                    ListModule.Map(FuncConvert.FromFunc<SymbolList.SymbolListSheet, VMInfo>(makeSheetVM),
                                   _slMgr.GetSymbolListSheetList()),
                    _selectedShtIndex.ToString(),
                    true,
                    FSharpList<Tuple<string, JToken>>.Empty,
                    null,
                    null);
            updateSheetName();

            // Tab changes made by the user flow back into the stored number and name; VMs that are
            // not sheet VMs are ignored.
            _contVMSub.Value.OnVMChanged += (sender, selectedVM) =>
            {
                SymbolListSheetVM sheetVM = selectedVM as SymbolListSheetVM;
                if (sheetVM != null)
                {
                    _selectedShtIndex = sheetVM.Index;
                    updateSheetName();
                }
            };

            // While inactive, the selection waits for OnActivate.
            if (_isActivate)
            {
                ifContVMNotNull(FuncConvert.FromAction<ViewContainerVM>(contVM =>
                    contVM.ToSelectVM(_selectedShtIndex.ToString())));
            }
        }

        internal void avoidOptimizeF()
        {
            // Ends only the login subscription, as Dispose also does.
            _d.Dispose();
        }

        internal void selectVM(string vmKey)
        {
            // Does nothing until a container exists.
            ifContVMNotNull(FuncConvert.FromAction<ViewContainerVM>(contVM => contVM.ToSelectVM(vmKey)));
        }
    }
}
