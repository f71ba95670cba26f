/*
 * Application root: hands the Global.G instance to its AppCore base, initializes from this
 * assembly, then shows a new MainPage.
 */
namespace ElnoRex
{
    using AppCommon.Controls;
    using System.Reflection;
    using MELSALIN.Common;
    using MELSALIN.Model;
    using Xamarin.Forms;


    public class App : AppCore<Global.G> {
        public App() : base(Global.G.instance) {
            InitializeComponent(typeof(App).GetTypeInfo().Assembly);
            MainPage = new Views.MainPage();
        }
        protected override void OnResume()
        {
            // Logged before base.OnResume runs, so the entry comes ahead of the base resume work.
            Logger.prf($"APP_MOBILE OnResume Start");
            base.OnResume();
        }
    }

}
