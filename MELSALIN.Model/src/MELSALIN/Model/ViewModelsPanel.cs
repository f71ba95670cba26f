/*
 * A panel view model pairs a row of choice buttons with a ViewContainerVM and keeps the pressed
 * button and the shown view in step through two subscriptions built in its constructor.
 * Activation, deactivation and disposal pass through to the container held in a subject, after a
 * null check. A second view model sets three visibility subjects from the current user's account
 * types each time it activates, and exposes three navigation commands. Every public member of both
 * classes first checks _initState and calls FailInit while it is below 1.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using Microsoft.FSharp.Linq;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
namespace MELSALIN.Model
{
    /// <summary>
    /// A container that forwards activation, deactivation and disposal to whichever sub-view is
    /// current in _contVMSub. The current sub-view may be null, and each forward is skipped in that
    /// case.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class SymbolContainerVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Button view models from toChoiceBtnVM2, one per vmParams pair; BtnVMs copies this list
        /// into an array on each read.
        /// </summary>
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;
        /// <summary>
        /// Holds the container created in the constructor; the view reads it through ContVMSub, and
        /// each forward reads Value at call time.
        /// </summary>
        internal CommonUtil.Subject<ViewContainerVM> _contVMSub;
        /// <summary>
        /// Holds both constructor subscriptions as one disposable, released in Dispose before the
        /// container itself.
        /// </summary>
        internal IDisposable containerDisposable;
        /// <summary>
        /// Set to 1 as the last constructor step, so the guard passes only once both subscriptions
        /// exist.
        /// </summary>
        internal int _initState;

        /// <summary>
        /// One button per (label, view key) of vmParams over a container of those views, opened on
        /// initVmkey; the pressed button and the shown view follow each other.
        /// </summary>
        public SymbolContainerVM(FSharpList<Tuple<string, string>> vmParams, string initVmkey)
        {
            // Each (label, key) pair becomes a ChoiceSType.NewS label with its key. toChoiceBtnVM2
            // returns a string subject, used below as the selected key, together with the button
            // list, starting from initVmkey.
            var choice = OPanelUtil.toChoiceBtnVM2<string>(OPanelUtil.asNVE<ChoiceSType, string>(ListModule.Map<Tuple<string, string>, Tuple<ChoiceSType, string>>(FuncConvert.FromFunc<Tuple<string, string>, Tuple<ChoiceSType, string>>(p => new Tuple<ChoiceSType, string>(ChoiceSType.NewS(p.Item1), p.Item2)), vmParams)), initVmkey);
            CommonUtil.Subject<string> commodity = choice.Item1;
            this._bvms = choice.Item2;
            // The container gets one VMInfo per vmParams pair, looked up by VMInfoLookup, and
            // opens on the same initVmkey as the buttons.
            var cont = new ViewContainerVM("", ListModule.Map<Tuple<string, string>, VMInfo>(new Trading.Orders.SymbolListHelpers.VMInfoLookup(), vmParams), initVmkey, true, FSharpList<Tuple<string, Newtonsoft.Json.Linq.JToken>>.Empty, null, null);
            this._contVMSub = new CommonUtil.Subject<ViewContainerVM>(cont);
            // Pairs each view key with its position in vmParams; for example [("A","a"),
            // ("B","b")] becomes [(0,"a"), (1,"b")]. CommoditySubjectUpdater receives this list to
            // map a shown view back to its key.
            var indexedKeys = ListModule.MapIndexed<Tuple<string, string>, Tuple<int, string>>(FuncConvert.FromFunc<int, Tuple<string, string>, Tuple<int, string>>((i, p) => new Tuple<int, string>(i, p.Item2)), vmParams);
            // An event over the container's view-model change, with add and remove wired to the
            // container, so subscribing to it hooks the container directly.
            var vmChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<ViewModelBase>, ViewModelBase>(new Trading.Orders.SymbolListHelpers.ViewVMChangedSubscriber(cont), new Trading.Orders.SymbolListHelpers.ViewVMChangedUnsubscriber(cont), new Trading.Orders.SymbolListHelpers.VMChangedHandlerFactory());
            // When the container shows another view model, CommoditySubjectUpdater updates the
            // selected-key subject so the buttons follow the view.
            var d1 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<ViewModelBase>(vmChanged, new Trading.Orders.SymbolListHelpers.CommoditySubjectUpdater { @this = this, initVmkey = initVmkey, indexedKeys = indexedKeys, _commodity = commodity });
            var keyChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<string>, string>(new Trading.Orders.SymbolListHelpers.CommodityChangedSubscriber(commodity), new Trading.Orders.SymbolListHelpers.CommodityChangedUnsubscriber(commodity), new Trading.Orders.SymbolListHelpers.StringHandlerFactory());
            // The opposite direction: a change of the selected key reaches ContVMChangeHandler, so
            // pressing a button changes the shown view.
            var d2 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<string>(keyChanged, new Trading.Orders.SymbolListHelpers.ContVMChangeHandler { @this = this });
            // StableCompositeDisposable disposes d1 and d2 together in one call.
            this.containerDisposable = System.Reactive.Disposables.StableCompositeDisposable.Create(d1, d2);
            this._initState = 1;
        }

        public override void OnActivate()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            ViewContainerVM a = this._contVMSub.Value;
            ViewContainerVM b = null;
            // GenericEqualityIntrinsic against null is the null test; the subject is read again
            // for the call rather than reusing a.
            bool f = !HashCompare.GenericEqualityIntrinsic<ViewContainerVM>(a, b);

            if (f)
            {
                this._contVMSub.Value.OnActivate();
            }
            else
            {
            }
        }

        public override void OnDeactivate()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            ViewContainerVM a = this._contVMSub.Value;
            ViewContainerVM b = null;
            // Same null test as OnActivate, so a panel without a container deactivates as a no-op.
            bool f = !HashCompare.GenericEqualityIntrinsic<ViewContainerVM>(a, b);

            if (f)
            {
                this._contVMSub.Value.OnDeactivate();
            }
            else
            {
            }
        }

        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> BtnVMs
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                // Builds a new ObservableItems wrapper from the button list on every read, so
                // callers do not share one instance.
                return new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray<ModelCommonUtil.OPTBtnVM>(this._bvms));
            }
        }

        /// <summary>
        /// Returns the subject itself rather than its value, so the view can observe when the
        /// container is replaced.
        /// </summary>
        public CommonUtil.Subject<ViewContainerVM> ContVMSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._contVMSub;
            }
        }

        void IDisposable.Dispose()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // The container subscription is disposed first, then the current sub-view if there is
            // one.
            this.containerDisposable.Dispose();
            this.disposeContVMIfNeedBe();
        }

        /// <summary>
        /// Uses the same null test; with no container, Dispose ends after the subscriptions are
        /// released.
        /// </summary>
        internal void disposeContVMIfNeedBe()
        {
            ViewContainerVM a = this._contVMSub.Value;
            ViewContainerVM b = null;
            bool f = !HashCompare.GenericEqualityIntrinsic<ViewContainerVM>(a, b);

            if (f)
            {
                ((IDisposable)this._contVMSub.Value).Dispose();
            }
            else
            {
            }
        }

        /// <summary>
        /// Runs f on the current sub-view and does nothing when there is none.
        /// </summary>
        internal void ifContVMNotNull(FSharpFunc<ViewContainerVM, Unit> f)
        {
            ViewContainerVM a = this._contVMSub.Value;
            ViewContainerVM b = null;
            bool g = !HashCompare.GenericEqualityIntrinsic<ViewContainerVM>(a, b);

            if (g)
            {
                f.Invoke(this._contVMSub.Value);
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Shows the futures, FX and CFD entries according to the logged-in user's account types.
    /// Visibility is recomputed on every activation, so a change of user is picked up the next time
    /// the view activates.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class CommoditySelectVM : ViewModelBase
    {
        /// <summary>
        /// Read on every activation; CurrentUser is fetched again for each of the three flags.
        /// </summary>
        internal CommonServices.ILoginMgr _loginMgr;
        internal ICommand _toFuture2wayCmd;
        internal ICommand _toFX2wayCmd;
        internal ICommand _toCFD2wayCmd;
        /// <summary>
        /// Visibility of the futures entry, from isShisuuSakimonoKouza of the current user.
        /// </summary>
        internal CommonUtil.Subject<bool> _sakimonoVisSub;
        internal CommonUtil.Subject<bool> _fxVisSub;
        internal CommonUtil.Subject<bool> _cfdVisSub;
        /// <summary>
        /// Checked by every public member; FailInit runs while it is below 1.
        /// </summary>
        internal int _initState;

        public override void OnActivate()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // All three flags are recomputed from the user at this moment. The class has no
            // OnDeactivate override, so the flags keep their last values while the view is
            // inactive.
            this._sakimonoVisSub.Value = ModelCommonUtil.isShisuuSakimonoKouza(this._loginMgr.CurrentUser);
            this._fxVisSub.Value = ModelCommonUtil.isFXKouza(this._loginMgr.CurrentUser);
            this._cfdVisSub.Value = ModelCommonUtil.isCFDKouza(this._loginMgr.CurrentUser);
        }

        /// <summary>
        /// Returns the stored command as is; nothing here ties its availability to SakimonoVisSub.
        /// </summary>
        public ICommand ToFuture2wayCmd
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._toFuture2wayCmd;
            }
        }

        public ICommand ToFx2wayCmd
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._toFX2wayCmd;
            }
        }

        public ICommand ToCFD2wayCmd
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._toCFD2wayCmd;
            }
        }

        /// <summary>
        /// The three visibility subjects are the same instances on every read, so bindings see each
        /// new value written in OnActivate.
        /// </summary>
        public CommonUtil.Subject<bool> SakimonoVisSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._sakimonoVisSub;
            }
        }

        public CommonUtil.Subject<bool> FXVisSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._fxVisSub;
            }
        }

        public CommonUtil.Subject<bool> CFDVisSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._cfdVisSub;
            }
        }
    }
}
