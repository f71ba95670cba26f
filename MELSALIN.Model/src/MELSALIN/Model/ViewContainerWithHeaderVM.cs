/*
 * Wraps a ViewContainerVM with a symbol-info header whose visibility follows the container's
 * current view. The constructor checks through available whether the current view implements
 * ISymbolInfoAcceptable. available also copies that view's layout into the header. ToProp turns
 * the result into a ref cell and a writer function. The OnVMChanged handler passes that writer to
 * HeaderVisibilityUpdater on every view change. Activation and deactivation are forwarded to the
 * container. The parameterless constructor leaves both view models unset and fixes the header as
 * hidden.
 */
using System;
namespace MELSALIN.Model
{
    [Serializable()]
    public class ViewContainerWithHeaderVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal SymbolInfoVM symbolInfoVM;
        internal ViewContainerVM contVM;
        /// <summary>
        /// Backing event for HeaderVisiblityChanged; both constructors create it, so add and remove
        /// always have an event to work on.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<bool> _headerVisiblityChanged;
        /// <summary>
        /// Ref cell holding the visibility flag; the constructor takes it from the ToProp pair, and
        /// HeaderVisiblity reads it.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpRef<bool> _headerVisiblity;

        /// <summary>
        /// The header (symbolInfoVM) shows while the current view of contVM accepts symbol info,
        /// and takes that view's layout.
        /// </summary>
        public ViewContainerWithHeaderVM(ViewContainerVM contVM, SymbolInfoVM symbolInfoVM)
        {
            this.contVM = contVM;
            this.symbolInfoVM = symbolInfoVM;
            this._headerVisiblityChanged = new Microsoft.FSharp.Control.FSharpEvent<bool>();
            // symbolInfoVM must already be assigned here, because available writes its layout.
            // This call sets the initial visibility and layout from whichever view is current at
            // construction.
            Tuple<Microsoft.FSharp.Core.FSharpRef<bool>, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> vis = this.ToProp<bool>(this.available<MELSALIN.Model.Core.ViewModelBase>(contVM.CurrentVM())).Invoke("HeaderVisiblity");
            this._headerVisiblity = vis.Item1;
            // Each view change creates an updater with this and the ToProp writer function, so
            // visibility is recomputed for the new view.
            contVM.OnVMChanged += new Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase>((sender, vm) => new Trading.Orders.ContainerClosures.HeaderVisibilityUpdater(this, vis.Item2).Invoke(vm));
        }

        /// <summary>
        /// A placeholder with no container and no header, its header hidden.
        /// </summary>
        public ViewContainerWithHeaderVM()
        {
            this._headerVisiblityChanged = new Microsoft.FSharp.Control.FSharpEvent<bool>();
            // With no container, the header starts and stays hidden.
            this._headerVisiblity = new Microsoft.FSharp.Core.FSharpRef<bool>(false);
        }

        #region methods
        public bool HeaderVisiblity
        {
            get
            {
                // Reads the shared cell, so it returns the latest value written through the ToProp
                // writer function.
                return this._headerVisiblity.contents;
            }
        }
        
        public SymbolInfoVM SymbolInfo
        {
            get
            {
                return this.symbolInfoVM;
            }
        }
        
        public ViewContainerVM ContentContainer
        {
            get
            {
                return this.contVM;
            }
        }
        
        public override void OnActivate()
        {
            this.contVM.OnActivate();
        }
        
        public override void OnDeactivate()
        {
            this.contVM.OnDeactivate();
        }
        
        public event Microsoft.FSharp.Control.FSharpHandler<bool> HeaderVisiblityChanged
        {
            add
            {
                this._headerVisiblityChanged.Publish.AddHandler(value);
            }
            remove
            {
                this._headerVisiblityChanged.Publish.RemoveHandler(value);
            }
        }
        #endregion
        
        /// <summary>
        /// The value is boxed to object so the 'as' test works for any T. A view that does not
        /// implement ISymbolInfoAcceptable returns false and leaves the header layout unchanged.
        /// </summary>
        internal bool available<T>(T vm)
        {
            object vmObj = vm;
            ISymbolInfoAcceptable symInfoAcp = vmObj as ISymbolInfoAcceptable;
            if (symInfoAcp != null)
            {
                // Side effect: the header takes the accepting view's layout before the method
                // reports true.
                this.symbolInfoVM.LayoutSub.Value = symInfoAcp.LayoutType;
                return true;
            }

            return false;
        }
    }
}
