/*
 * Builds the ranking view by handing the view model to RankingViewBase first, then loading the
 * controls declared in its XAML markup.
 */
using System.Runtime;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;

namespace ElnoRex.Views.Ranking
{
    /// <summary>
    /// Ranking701View.xaml の相互作用ロジック
    /// </summary>
    public partial class Ranking701View : RankingViewBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vm">ビューモデル</param>
        public Ranking701View(object vm) : base(vm)
        {
            // Creates the XAML-declared controls; the base constructor has already received the
            // view model before this line runs.
            InitializeComponent();
        }
    }
}
