/*
 * Shows a symbol-info panel whose body is picked from a view model's layout stream. SetLayout
 * subscribes to the view model's LayoutSub and puts the matching view into the templated container
 * _face. A change of color pattern clears the template and runs SetLayout again. Dispose removes
 * that color-pattern handler.
 */
using System;
using System.Reactive;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;

using AppCommon;
using AppCommon.Utils;

using MELSALIN.Model;
using ElnoRex.Views.SymbolInfo;

namespace ElnoRex.Views
{
    public partial class SymbolInfoView : AppCommon.Views.SymbolInfoViewBase, IDisposable
    {
        /// <summary>
        /// The base class reaches the host container through this property; _face is the container
        /// whose Content gets swapped.
        /// </summary>
        protected override TemplatedView View
        {
            get { return _face; }
        }

        /// <summary>
        /// Per-layout views used when set, otherwise a new view is built; the SILA and SILB layouts
        /// share _viewAB.
        /// </summary>
        SILABView _viewAB = null;
        SILCView _viewC = null;
        SILDView _viewD = null;
        SILEView _viewE = null;
        SILFView _viewF = null;

        public SymbolInfoView()
        {
            InitializeComponent();
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChange;
        }

        /// <summary>
        /// A binding context that is null or not a SymbolInfoVM becomes null through the cast, so
        /// SetLayout shows the "Empty" label.
        /// </summary>
        void ColorPatternUtil_ColorPatternChange(string patternName, Dictionary<string, Color> pattern)
        {
            _face.ControlTemplate = null;
            this.SetLayout(_face.BindingContext as SymbolInfoVM);
        }

        #region memory leak check
        /// <summary>
        /// The event is static, so it keeps this view reachable until the handler is removed here.
        /// </summary>
        public void Dispose()
        {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChange;
        }
        #endregion

        public override void SetLayout(SymbolInfoVM vm)
        {
            if (vm != null)
            {
                // Each layout pushed by LayoutSub picks one view in flag order; a layout with none
                // of the flags set leaves the current content unchanged. The subscription is
                // stored in _lDisp.
                _lDisp = vm.LayoutSub.AsObservable()
                    .WeakSubscribe((SymbolInfoLayout l) =>
                    {
                        if (l.IsSILA)
                            _face.Content = _viewAB != null ? _viewAB : new SILABView();
                        else if (l.IsSILB)
                            _face.Content = _viewAB != null ? _viewAB : new SILABView();
                        else if (l.IsSILC)
                            _face.Content = _viewC != null ? _viewC : new SILCView();
                        else if (l.IsSILD)
                            _face.Content = _viewD != null ? _viewD : new SILDView();
                        else if (l.IsSILE)
                            _face.Content = _viewE != null ? _viewE : new SILEView();
                        else if (l.IsSILF)
                            _face.Content = _viewF != null ? _viewF : new SILFView();
                    });
            }
            else
            {
                _face.Content = new Label() { Text = "Empty" };
            }
        }
    }
}
