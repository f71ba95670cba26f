/*
 * Exercises the favourites flow against the app as AppStartTests starts it: the phone's sheet, an
 * account's saved sheet, the add popup's index search, the details page's sheet choice, the simple
 * mode's editor and its drag reordering, and a removal that persists. FromTheHomePage runs each
 * test body on the main thread once the home page shows and hands it the symbol-list manager the
 * start created. Done and Item build the manager's F# callbacks and list items. Most tests write a
 * sheet with UpdateSheet first, then read it back through view models, views or a fresh manager.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using ElnoRex.StandIns;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;

namespace ElnoRex.Tests.ViewsTests {
    // The favourites (お気に入り) from the start's home page (as AppStartTests starts the app against the stand-in).
    [Collection("Forms")]
    public class FavouritesTests {
        /// <summary>
        /// Runs f inside StartAsOnAndroid on the main thread, only after WaitFor sees a HomeView
        /// past the walkthrough. OnMainThread hands back the body's exception instead of throwing
        /// it; rethrowing through ExceptionDispatchInfo keeps the failing assertion's own stack
        /// trace.
        /// </summary>
        static void FromTheHomePage(Action<SymbolList.ISymbolListMgr> f) {
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                WaitFor(() => PastTheWalkthrough().CurrentPageView as ElnoRex.Views.HomeView, "home page");
                // the start's manager (a test before may have registered another under its type)
                var mgr = MELSALIN.Services.resolve<System.Threading.Tasks.Task<SymbolList.ISymbolListMgr>>().Result;
                // Registering the start's instance again means view models created inside f, which
                // resolve the manager themselves, read the same sheets that f writes.
                MELSALIN.Services.regist(mgr);
                f(mgr);
            }); });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Turns an Action into the unit-to-unit F# function that UpdateSheet takes as its
        /// completion callback.
        /// </summary>
        static FSharpFunc<Unit, Unit> Done(Action a) => FuncConvert.FromAction<Unit>(_ => a());

        /// <summary>
        /// A stock (Kabushiki) item with the code in both code fields and the other fields fixed;
        /// an empty name lets a test see names the app fills in itself.
        /// </summary>
        static SymbolList.SymbolListItem Item(string code, string name) => new SymbolList.SymbolListItem(0, SecT.Kabushiki, code, code, name, "1", "東証");

        [Fact]
        public void ThePhonesSheetShowsItsSymbolsWithTheirPrices() {
            FromTheHomePage(mgr => {
                bool saved = false;
                // The phone's store finishes before UpdateSheet returns: saved is checked at once,
                // with no wait.
                mgr.UpdateSheet(0, "シート1", ListModule.OfArray(new[] { Item("9901", ""), Item("9902", "") }), Done(() => saved = true));
                Assert.True(saved);
                var sheet = new SymbolListSheetVM(0, "シート1", null);
                sheet.OnActivate();
                var rows = WaitFor(() => sheet.ResultList.Count == 2 ? sheet.ResultList : null, "the sheet's rows");
                // The names were saved empty, so these come from the sheet's own lookup on
                // activation, in the order saved.
                Assert.Equal(new[] { "見本電機", "試作食品" }, rows.Select(r => r.KeyValues["SymbolNameS"]));
                Assert.All(rows, r => Assert.True(decimal.Parse(r.KeyValues["Price"]) > 0));
            });
        }

        [Fact]
        public void AnAccountsSavedSheetKeepsItsNameAndEachSymbolsCodeAndName() {
            FromTheHomePage(mgr => {
                var login = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
                // StartImmediate begins the login on this thread and returns at its first wait;
                // WaitFor then polls until the user is an account user and the manager no longer
                // uses the local store.
                FSharpAsync.StartImmediate(FSharpAsync.Ignore(login.Login(TradingServerStandIn.Accounts[0].Id, TradingServerStandIn.Accounts[0].Password)), null);
                WaitFor(() => login.CurrentUser.IsAccUser && !mgr.IsLocalStore() ? "" : null, "account signed in");
                string saved = null;
                // The callback reads the sheet back, so saved stays null until the account's save
                // has finished, and WaitFor returns the name that was read.
                mgr.UpdateSheet(0, "主力", ListModule.OfArray(new[] { Item("9901", "見本電機") }), Done(() => saved = mgr.GetSymbolListSheet(0).Name));
                Assert.Equal("主力", WaitFor(() => saved, "the sheet saved"));
                var item = Assert.Single(mgr.GetSymbolListSheet(0).SymbolList);
                Assert.Equal(("9901", "見本電機"), (item.SymbolCode, item.SymbolName));
            });
        }

        [Fact]
        public void TheAddPopupsIndexSearchListsTheIndexByNameAndRegistersItsPick() {
            FromTheHomePage(mgr => {
                SymbolList.SymbolListItem[] registered = null;
                // The callback receives the picked items when RegisterCmd runs; registered stays
                // null until then, which is what WaitFor polls for.
                var add = new SymbolListItemAddVM(0, 0, FuncConvert.FromAction<System.Collections.Generic.IEnumerable<SymbolList.SymbolListItem>>(items => registered = items.ToArray()));
                add.OnActivate();
                add.IndexSearchButton.Command.Execute(null);   // 株価指標
                var index = Assert.IsType<IndexSymbolSearchVM>(add.CurrentVM);
                var list = Descendants(new ElnoRex.Views.IndexSymbolSearchView { BindingContext = index }).OfType<ListView>().Single();
                var cell = WaitFor(() => index.ResultList.FirstOrDefault(), "the index rows");
                // The row is made by hand from the list's ItemTemplate and bound to the first
                // result, as the list does for a shown row.
                var row = (ViewCell)list.ItemTemplate.CreateContent();
                row.BindingContext = cell;
                Assert.Contains("見本総合指数", Descendants(row.View).OfType<Label>().Select(l => l.Text));
                list.SelectedItem = cell;   // the row's tap
                add.RegisterCmd.Execute(null);
                var item = Assert.Single(WaitFor(() => registered, "the pick registered"));
                // The index keeps its type (Index), its code 1901 and its name through
                // registration.
                Assert.Equal((SecT.Index, "1901", "見本総合指数"), (item.SecT, item.Symbol, item.SymbolName));
            });
        }

        [Fact]
        public void ADetailsSheetChoiceListsThePhonesSheetAndItsRowRegistersTheSymbol() {
            FromTheHomePage(mgr => {
                var vm = new SymbolListRegisterViewModel(new[] { Tuple.Create("1", "9903", "9903", "架空商事", "3", "名証") }, false);
                var view = new ElnoRex.Views.SymbolListRegisterView { BindingContext = vm };
                vm.OnActivate();
                // The list holds one row per sheet; with only the start's sheet 0 there is exactly
                // one, named シート1.
                var row = (KVOwner)Assert.Single(Descendants(view).OfType<ListView>().Single().ItemsSource.Cast<object>());
                Assert.Equal("シート1", row.KeyValues["SheetName"]);
                // The row's command adds the symbol to that sheet; the save does not finish at
                // once, hence the poll on sheet 0.
                row.SomeCommand.Execute(null);
                WaitFor(() => mgr.GetSymbolListSheet(0).SymbolList.Any(i => i.Symbol == "9903") ? "" : null, "the symbol registered");
            });
        }

        [Fact]
        public void TheSimpleModesEditorNamesTheSymbolsADetailsMarkRegistered() {
            FromTheHomePage(mgr => {
                // as the mark registers them: by ticket alone
                mgr.UpdateSheet(0, "シート1", ListModule.OfArray(new[] { new SymbolList.SymbolListItem(0, SecT.Kabushiki, "9901", "9901", "1"), new SymbolList.SymbolListItem(0, SecT.Kabushiki, "9903", "9903", "3") }), Done(() => { }));
                var vm = new ElnoRex.FS.SimpleSymbolListVM();
                vm.RequestSymbolList(mgr.GetSymbolListSheet(0));
                // _symbolList fills after RequestSymbolList returns; two cells mean both items
                // were resolved.
                WaitFor(() => vm._symbolList.Count == 2 ? vm._symbolList : null, "the list's cells");
                Application.Current.MainPage.Layout(new Rectangle(0, 0, 360, 640));   // as the host lays it over the screen: the editor's rows fill its height
                var editor = new ElnoRex.Views.SimpleSymbolListSheetEditPageView { BindingContext = new ElnoRex.FS.SimpleSymbolListSheetEditVM(0, null) };
                var rows = Descendants(editor).OfType<AppCommon.Views.ListEditorView>().Single();
                // Empty labels are dropped so only the names count, and they must appear in sheet
                // order.
                Assert.Equal(new[] { "見本電機", "架空商事" }, Descendants(rows).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));
            });
        }

        [Fact]
        public void AFingersDragOfTheFirstRowsHandleThroughTheEditorsRendererPutsItSecond() {
            FromTheHomePage(mgr => {
                mgr.UpdateSheet(0, "シート1", ListModule.OfArray(new[] { Item("9901", "見本電機"), Item("9903", "架空商事") }), Done(() => { }));
                Application.Current.MainPage.Layout(new Rectangle(0, 0, 360, 640));
                var editor = new ElnoRex.Views.SimpleSymbolListSheetEditPageView { BindingContext = new ElnoRex.FS.SimpleSymbolListSheetEditVM(0, null) };
                // Laying out both the page and the editor gives the rows real sizes, which the
                // touch coordinates below depend on.
                editor.Layout(new Rectangle(0, 0, 360, 640));
                var rows = Descendants(editor).OfType<AppCommon.Views.ListEditorView>().Single();
                // as Android lays it out in its parent and delivers a finger's touches, in pixels
                var renderer = new AppCommon.Droid.Renderer.ListEditorViewRenderer(new Android.App.Activity());
                renderer.SetElement(rows);
                new Android.Views.ViewGroup(renderer.Context).AddView(renderer);
                renderer.Tracker.UpdateLayout();
                // Android touches are in pixels, so Forms units are multiplied by the density:
                // with density 2 and width 360, x is (360 - 20) * 2 = 680, 20 units in from the
                // right edge. The drag goes Down at y 25, Move and Up at y 75.
                float d = renderer.Context.Resources.DisplayMetrics.Density, x = (float)(rows.Width - 20) * d;
                foreach (var (action, y) in new[] { (Android.Views.MotionEventActions.Down, 25f), (Android.Views.MotionEventActions.Move, 75f), (Android.Views.MotionEventActions.Up, 75f) })
                    renderer.DispatchTouchEvent(new Android.Views.MotionEvent(action, new[] { x }, new[] { y * d }));
                var vm = (AppCommon.Views.ListEditorVM)rows.BindingContext;
                // With two items, moving the first below the second is the same as reversing
                // StartItems, which EditedItemsSub must now hold.
                Assert.Equal(vm.StartItems.Reverse(), vm.EditedItemsSub.Value);
            });
        }

        [Fact]
        public void TheSimpleModesConfirmedRemovalIsSavedForTheNextStart() {
            FromTheHomePage(mgr => {
                mgr.UpdateSheet(0, "シート1", ListModule.OfArray(new[] { Item("9901", ""), Item("9902", "") }), Done(() => { }));
                var vm = new ElnoRex.FS.SimpleSymbolListVM();
                vm.RequestSymbolList(mgr.GetSymbolListSheet(0));
                var cells = WaitFor(() => vm._symbolList.Count == 2 ? vm._symbolList : null, "the list's cells");
                // Invoking the updater stands for the alert's confirm: it removes the first cell's
                // symbol (9901) from the sheet.
                new global::App.OrderFlow.SymbolListHelpers.CellRemovalSheetUpdater(vm, cells[0]).Invoke(null);   // the alert's 解除
                // A new SymbolListMgr reads the store afresh, so only 9902 remaining shows the
                // removal was written, as a next start would read it.
                Assert.Equal(new[] { "9902" }, ((SymbolList.ISymbolListMgr)new SymbolList.SymbolListMgr()).GetSymbolListSheet(0).SymbolList.Select(i => i.Symbol));
            });
        }
    }
}
