using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    // Pieces the code-built layout (SymbolSearchThemeResultPageView.xaml.cs) names:
    // its views' fields, the constructor App names (the page title), and the two row
    // loaders, which build their rows with LoadResultItemTemplate (SymbolSearchThemeResultPageView.ResultRow.xaml.cs) and LoadFlagImage (SymbolSearchThemeResultPageView.FlagImage.xaml.cs).
    public partial class SymbolSearchThemeResultPageView
    {
        SwitchView _switchView;
        Grid _list;
        Grid _header;
        ListView list;
        Grid _detail;
        SwitchView _switchViewTheme;
        Grid _oneTheme;
        Grid _twoThemes;
        Button _relatedThemes;

        /// <summary>
        /// Builds the page; SymbolSearchThemeResultPageViewBase switches list/detail and the theme
        /// buttons by finding these views by name, so they are registered in the page's name scope.
        /// </summary>
        public SymbolSearchThemeResultPageView(string title) : base(title)
        {
            InitializeComponent();
            var nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("_switchView", _switchView);
            ((INameScope)nameScope).RegisterName("_list", _list);
            ((INameScope)nameScope).RegisterName("_detail", _detail);
            ((INameScope)nameScope).RegisterName("_switchViewTheme", _switchViewTheme);
            ((INameScope)nameScope).RegisterName("_oneTheme", _oneTheme);
            ((INameScope)nameScope).RegisterName("_twoThemes", _twoThemes);
            ((INameScope)nameScope).RegisterName("_relatedThemes", _relatedThemes);
        }

        /// <summary>The result list's row loader.</summary>
        private sealed class ResultItemTemplateLoader
        {
            internal object[] parentValues;
            internal SymbolSearchThemeResultPageView root;

            internal object LoadDataTemplate()
            {
                return root.LoadResultItemTemplate();
            }
        }

        /// <summary>The related markets' flag loader.</summary>
        private sealed class RelatedMarketTemplateLoader
        {
            internal object[] parentValues;
            internal SymbolSearchThemeResultPageView root;

            internal object LoadDataTemplate()
            {
                return root.LoadFlagImage();
            }
        }
    }
}
