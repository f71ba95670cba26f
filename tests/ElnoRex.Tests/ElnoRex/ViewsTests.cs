/*
 * Checks converters, small views and files embedded in the app assembly. Converters are called
 * directly with a value, target type and culture. Views that need Forms call
 * FormsTestPlatform.Init first, and views that need the app styles merge AppResources only for one
 * test through AppResourcesScope. Resource files are read by manifest name from the assembly that
 * holds AnalysisValuationRatingConverter and are parsed as XML or JSON, so their shape is checked
 * without loading them through the app.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ElnoRex.Converters;
using ElnoRex.Tests.AppCommonTests;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")] // FormsTestPlatform.Init replaces Application.Current, shared with UpDownArrowTests
    public class ViewsTests {
        /// <summary>
        /// AnalysisValuationRatingConverter only picks the assembly whose manifest resources are
        /// read.
        /// </summary>
        static readonly System.Reflection.Assembly Asm = typeof(AnalysisValuationRatingConverter).Assembly;

        /// <summary>
        /// Reads a whole manifest resource as text; names take the form assembly namespace, dot,
        /// path with dots.
        /// </summary>
        static string Resource(string name) {
            using (var s = Asm.GetManifestResourceStream(name))
            using (var r = new StreamReader(s)) return r.ReadToEnd();
        }

        [Fact]
        public void RatingConverterNamesRatingsIgnoringCaseAndFallsBack() {
            var c = new AnalysisValuationRatingConverter();
            // The match ignores case: "BUY" and "UnderValue" are both named, an unknown word gives
            // 計算対象外, and null gives "-".
            Assert.Equal("強気", c.Convert("BUY", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("割安", c.Convert("UnderValue", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("計算対象外", c.Convert("strong", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("-", c.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void RatingConverterNamesUnderperform() {
            Assert.Equal("やや弱気", new AnalysisValuationRatingConverter().Convert("Underperform", typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void RankingLoopColorCyclesByRank() {
            var c = new RankingLoopColorConverter();
            // The rank arrives as text: "5" picks Colors[1], and text that is not a number falls
            // back to Colors[0].
            Assert.Equal(c.Colors[1], c.Convert("5", typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(c.Colors[0], c.Convert("x", typeof(Color), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void SearchTypeIconFollowsResultType() {
            FormsTestPlatform.Init();
            var c = new SearchTypeToImageConverter();
            // The result type can come as an int or as its text; an unknown value gives no image.
            Assert.Equal("symbol.png", ((FileImageSource)c.Convert(2, typeof(ImageSource), null, CultureInfo.InvariantCulture)).File);
            Assert.Equal("thema.png", ((FileImageSource)c.Convert("5", typeof(ImageSource), null, CultureInfo.InvariantCulture)).File);
            Assert.Null(c.Convert("x", typeof(ImageSource), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void SplashViewLoadsItsCompiledXaml() {
            FormsTestPlatform.Init();
            var v = new SndSplashView();
            var img = Assert.IsType<Image>(v.Content);
            Assert.Equal(Aspect.AspectFill, img.Aspect);
            Assert.Equal("splash.png", ((FileImageSource)img.Source).File);
        }

        // The app's dictionary in the shared Application for the length of one test (its implicit
        // Label/Button styles must not reach other tests).
        sealed class AppResourcesScope : System.IDisposable {
            /// <summary>
            /// The same instance is kept so that Dispose removes exactly the dictionary this scope
            /// added.
            /// </summary>
            readonly AppResources _res;
            public AppResourcesScope() { FormsTestPlatform.Init(); _res = new AppResources(); Application.Current.Resources.MergedDictionaries.Add(_res); }
            public void Dispose() => Application.Current.Resources.MergedDictionaries.Remove(_res);
        }

        [Fact]
        public void ChangedSymbolListLoadsWithTheAppStyles() {
            using var scope = new AppResourcesScope();
            var v = new ElnoRex.Views.ChangedSymbol.ChangedCapitalSymbolView();
            var list = Assert.IsType<ListView>(v.Content);
            var row = (Grid)((ViewCell)list.ItemTemplate.CreateContent()).View;
            var sep = row.Children.OfType<AppCommon.Controls.SeparaterView>().First();
            // The separator's style must be the app's HSep instance itself, which shows the merged
            // dictionary was found.
            Assert.Same(Application.Current.Resources["HSep"], sep.Style);
            // the page's Title_Label is based on the app's MLabel (MFont)
            var title = row.Children.OfType<Label>().First(l => l.Text == "内容");
            Assert.Equal(14, title.FontSize);
        }

        [Fact]
        public void SideMarkerShowsOnlyForItsOwnSide() {
            FormsTestPlatform.Init();
            var res = new AppResources();
            var strComp = (IValueConverter)res["strComp"];
            // With parameter "1", the value converts to true only when it equals the parameter;
            // "2" and null give false.
            Assert.Equal(true, strComp.Convert("1", typeof(bool), "1", CultureInfo.InvariantCulture));
            Assert.Equal(false, strComp.Convert("2", typeof(bool), "1", CultureInfo.InvariantCulture));
            Assert.Equal(false, strComp.Convert(null, typeof(bool), "1", CultureInfo.InvariantCulture));
            var inverter = (IValueConverter)res["inverter"];
            Assert.Equal(false, inverter.Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CarouselTapReportsTheItemUnderIt() {
            // the home screen's position circles: a tap opens the list of the circle tapped
            FormsTestPlatform.Init();
            var c = new ElnoRex.Views.InertiaCarouselLayout();
            // Laid out 300 wide with each item 100 wide: a tap at x 150 reports item 0 and one at
            // x 250 reports item 1.
            c.Layout(new Rectangle(0, 0, 300, 100));
            c.ViewWidth = 100;
            c.ItemsSource = new System.Collections.Generic.List<string> { "a", "b", "c" };
            var tapped = new System.Collections.Generic.List<int>();
            c.ItemTapped += i => tapped.Add(i);
            c.Tap(150);
            c.Tap(250);
            Assert.Equal(new[] { 0, 1 }, tapped);
        }

        [Fact]
        public void SwipeHintRestartsOnANewSizeAndStopsWhenDisposed() {
            // the coach mark's swipe hint: laid out again while it loops, then let go
            FormsTestPlatform.Init();
            var v = new ElnoRex.Views.SwipeAnimView();
            var img = (Image)v.Content;
            // Both layouts run on a background task with a five-second wait, so a second layout
            // that hangs fails the test instead of blocking the run.
            var relaid = System.Threading.Tasks.Task.Run(() => {
                v.Layout(new Rectangle(0, 0, 100, 50));
                v.Layout(new Rectangle(0, 0, 200, 50));
            });
            Assert.True(relaid.Wait(5000), "the second layout does not return");
            // After the resize the Loop animation is running again, and Dispose must stop it.
            Assert.True(img.AnimationIsRunning("Loop"));
            ((System.IDisposable)v).Dispose();
            Assert.False(img.AnimationIsRunning("Loop"));
        }

        [Fact]
        public void ColorPatternsGiveDarkAndLightTheSameKeys() {
            // the shape ColorPatternUtil.LoadColorPatternFromXml reads: Pattern[@Key]/Color[@Key]
            var root = XElement.Parse(Resource("ElnoRex.ColorPatterns.xml"));
            // Colour keys are sorted so the Dark and Light lists compare equal whatever order the
            // file gives them.
            var keys = root.Elements("Pattern").ToDictionary(p => p.Attribute("Key").Value,
                p => p.Elements("Color").Select(c => c.Attribute("Key").Value).OrderBy(k => k).ToArray());
            Assert.Equal(keys["Dark"], keys["Light"]);
            Assert.Contains("NavBarTitleColor", keys["Dark"]);
            Assert.Contains("NavBarTitleColorLight", keys["Dark"]);
            var chart = XElement.Parse(Resource("ElnoRex.ChartColorPatterns.xml"));
            var dark = chart.Elements("Pattern").Single(p => p.Attribute("Key").Value == "Dark");
            Assert.Contains(dark.Element("IndKey2Colors").Elements("Color"), c => c.Attribute("Key").Value == "Ichimoku_Kumo2");
        }

        [Fact]
        public void StartSettingsShipWithStubDataOff() {
            var props = JObject.Parse(Resource("ElnoRex.settings.props.json"));
            // UseStubData is compared as text, so the shipped settings must hold exactly "false".
            Assert.Equal("false", (string)props["UseStubData"]);
            var inds = JArray.Parse(Resource("ElnoRex.settings.chartIndProps.json"));
            Assert.Contains(inds, i => (string)i["IndKey"] == "Average3");
            // The coach file only has to parse as a JSON array.
            Assert.IsType<JArray>(JToken.Parse(Resource("ElnoRex.settings.coach.json")));
        }
    }
}
