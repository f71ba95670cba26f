/*
 * Wraps a container view model with a symbol-info header whose visibility follows the container's
 * current view. The full constructor works out the starting visibility from contVM's current view
 * and registers it as the HeaderVisiblity property through ToProp. On each OnVMChanged it hands
 * the new view, together with that property's setter, to KvHeaderVisibilityUpdater. Activation and
 * deactivation are forwarded to the container.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model
{
    [Serializable]
    public class ViewContainerWithHeaderKVVM : KVVM
    {
        SymbolInfoVM symbolInfoVM;

        ViewContainerVM contVM;
        
        /// <summary>
        /// Reports whether vm accepts symbol info. As a side effect it copies the view's LayoutType
        /// into symbolInfoVM.LayoutSub, so symbolInfoVM must be set before the call.
        /// </summary>
        internal bool available<a>(a vm)
        {
            object o = vm;
            if (o is ISymbolInfoAcceptable item)
            {
                ISymbolInfoAcceptable sia = item;
                this.symbolInfoVM.LayoutSub.Value = sia.LayoutType;
                return true;
            }
            else
            {
                return false;
            }
        }
        
        internal FSharpEvent<bool> _headerVisiblityChanged = new FSharpEvent<bool>();

        internal FSharpRef<bool> _headerVisiblity;

        /// <summary>
        /// The deriving view model sets contVM and symbolInfoVM; the header starts hidden.
        /// </summary>
        public ViewContainerWithHeaderKVVM()
        {
            this._headerVisiblity = new FSharpRef<bool>(false);
        }

        /// <summary>
        /// Requests go to url; the header (symbolInfoVM) shows while the current view of contVM
        /// accepts symbol info, and takes that view's layout.
        /// </summary>
        public ViewContainerWithHeaderKVVM(string url, ViewContainerVM contVM, SymbolInfoVM symbolInfoVM) : base(url)
        {
            // Both fields must be assigned before available runs below, because it writes to
            // symbolInfoVM.
            this.contVM = contVM;
            this.symbolInfoVM = symbolInfoVM;
            // ToProp yields a cell holding the initial visibility and a setter for it. The cell is
            // kept for the HeaderVisiblity getter, and the setter is captured for later view
            // changes.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> vis = this.ToProp<bool>(this.available<MELSALIN.Model.Core.ViewModelBase>(contVM.CurrentVM())).Invoke("HeaderVisiblity");
            this._headerVisiblity = vis.Item1;
            contVM.OnVMChanged += new FSharpHandler<MELSALIN.Model.Core.ViewModelBase>((sender, vm) => new Trading.Orders.ContainerClosures.KvHeaderVisibilityUpdater(this, vis.Item2).Invoke(vm));
        }

        /// <summary>
        /// Reads the current contents of the cell that ToProp returned.
        /// </summary>
        public bool HeaderVisiblity => this._headerVisiblity.contents;

        public SymbolInfoVM SymbolInfo => this.symbolInfoVM;

        public ViewContainerVM ContentContainer => this.contVM;

        public override void OnActivate()
        {
            this.contVM.OnActivate();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            this.contVM.OnDeactivate();
        }
        
        public event FSharpHandler<bool> HeaderVisiblityChanged
        {
            add { ((IDelegateEvent<FSharpHandler<bool>>)this._headerVisiblityChanged.Publish).AddHandler(value); }
            remove { ((IDelegateEvent<FSharpHandler<bool>>)this._headerVisiblityChanged.Publish).RemoveHandler(value); }
        }
    }
}
