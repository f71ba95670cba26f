using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    // Pieces the code-built layout (SymbolRefineSearchResultPageView.PageLayout.xaml.cs) names:
    // its row template's loader, and the names the base page looks its views up by.
    public partial class SymbolRefineSearchResultPageView
    {
        /// <summary>The result list's row loader: each row is built by LoadDataTemplate (SymbolRefineSearchResultPageView.ResultRow.xaml.cs).</summary>
        private sealed class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal SymbolRefineSearchResultPageView root;

            internal object LoadDataTemplate()
            {
                return root.LoadDataTemplate();
            }
        }

        /// <summary>
        /// SymbolRefineSearchResultPageViewBase finds the header views by name (FindByName throws
        /// without a name scope): registers the ones the code-built layout has.
        /// </summary>
        private void RegisterNames()
        {
            var nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("_header", _header);
            ((INameScope)nameScope).RegisterName("_switchViewHeader", _switchViewHeader);
            ((INameScope)nameScope).RegisterName("_header1", _header1);
            ((INameScope)nameScope).RegisterName("_header2", _header2);
            ((INameScope)nameScope).RegisterName("_list", _list);
        }
    }
}
