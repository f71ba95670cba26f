/*
 * Code-behind for a compiled XAML page that passes its named elements to the base class and looks
 * them up by name for ICoachMarkTarget.
 */
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewContainerWithHeaderPageView : ViewContainerWithHeaderPageViewBase, ICoachMarkTarget
    {
        /// <summary>
        /// These overrides give the base class the XAML-generated fields, which are only set once
        /// InitializeComponent has run.
        /// </summary>
        protected override ViewContainerPageViewBase VCont => vCont;
        protected override SymbolInfoViewBase SymbolInfo => _symbolInfo;
        public ViewContainerWithHeaderPageView()
        {
            this.InitializeComponent();
        }

        public View GetTarget(string name)
        {
            switch (name)
            {
                case "_nametab": return this._nametab;
                case "_symbolInfo": return this._symbolInfo;
                case "vCont": return this.vCont;
            }
            // Any other name, including null, yields null.
            return null;
        }
    }
}
