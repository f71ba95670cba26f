/*
 * Keeps a user-chosen subset of the foreign security types listed in foreignSecTMap, stores it as
 * JSON and renders it as a "&TargetSecurityTypes=..." request parameter. ForeignSettingMgr builds
 * one ForeignSettingItem per map entry when it is constructed and restores each Selected flag from
 * storage. It subscribes to every item, so a change re-applies the selection lock and rewrites the
 * file. The lock keeps at least one type chosen: while exactly one item is selected, it cannot be
 * cleared. foreignSecTMap must be filled before the manager is built, because items are created
 * only in its constructor.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    public static partial class ForeignSetting
    {
        /// <summary>
        /// Maps each security type to its display name. An F# map enumerates in ascending key
        /// order, so items and parameter codes follow the numeric order of the SecT values.
        /// </summary>
        private static FSharpMap<BaseDef.SecT, string> _foreignSecTMap = MapModule.Empty<BaseDef.SecT, string>();

        public static FSharpMap<BaseDef.SecT, string> foreignSecTMap
        {
            get { return _foreignSecTMap; }
            set { _foreignSecTMap = value; }
        }

        /// <summary>
        /// Ties one item to its manager: any value SelectedOb reports makes the manager recompute
        /// which items may change and then write all items to storage. The reported value itself is
        /// ignored.
        /// </summary>
        internal static IDisposable SubscribeSelection(ForeignSettingMgr @this, ForeignSettingItem x)
        {
            return CommonExtensions.SubscribeToObservable(x.SelectedOb, FuncConvert.FromAction<bool>(_ =>
            {
                @this.setCanSelect();
                @this.save();
            }));
        }

        /// <summary>
        /// Each map entry becomes an item whose number is the enum value cast to int and whose
        /// initial Selected flag is toSelectedF of that number.
        /// </summary>
        internal static ForeignSettingItem[] CreateItems(FSharpFunc<int, bool> toSelectedF)
        {
            return foreignSecTMap.Select(entry =>
            {
                int secT = (int)entry.Key;
                return new ForeignSettingItem(secT, entry.Value, toSelectedF.Invoke(secT));
            }).ToArray();
        }

        /// <summary>
        /// Returns the codes of the currently selected items only, as decimal strings in item
        /// order. The registered manager is resolved again on each call.
        /// </summary>
        public static string[] getSecTs()
        {
            var mgr = (IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(IForeignSettingMgr));
            return mgr.Items.Where(x => x.Selected).Select(x => x.SecT.ToString()).ToArray();
        }

        /// <summary>
        /// Same as getSecTs, but for every item whatever its selection.
        /// </summary>
        public static string[] getSecTsAll()
        {
            var mgr = (IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(IForeignSettingMgr));
            return mgr.Items.Select(x => x.SecT.ToString()).ToArray();
        }

        /// <summary>
        /// An empty input yields an empty string, so nothing is appended to a request. Otherwise
        /// the codes are comma-joined, passed through customFOpt when it is present (a null option
        /// means none) and prefixed.
        /// </summary>
        internal static string toParam(string[] secTs, FSharpOption<FSharpFunc<string, string>> customFOpt)
        {
            if (secTs.Length == 0)
            {
                return "";
            }
            // For example, ["1","3"] with no custom function gives "&TargetSecurityTypes=1,3".
            string str = string.Join(",", secTs);
            string s = customFOpt != null ? customFOpt.Value.Invoke(str) : str;
            return "&TargetSecurityTypes=" + s;
        }

        /// <summary>
        /// The TargetSecurityTypes parameter for every foreign security type, selected or not.
        /// </summary>
        public static string getSecTReqParamAll()
        {
            return toParam(getSecTsAll(), null);
        }

        /// <summary>
        /// Renders the given enum values by their numeric codes: values 2 and 5 give
        /// "&amp;TargetSecurityTypes=2,5", and an empty array gives "".
        /// </summary>
        public static string secTEnumsToParam(BaseDef.SecT[] secTEnumArr)
        {
            return toParam(secTEnumArr.Select(x => ((int)x).ToString()).ToArray(), null);
        }

        /// <summary>
        /// Remembers the selection parameter as it was at construction or at the last IfChangedF
        /// call, so a run of requests keeps one parameter until the caller checks for a change.
        /// </summary>
        [Serializable]
        public class ForeignReqHelper
        {
            internal string _preSecT;

            public ForeignReqHelper()
            {
                _preSecT = toParam(getSecTs(), null);
            }

            /// <summary>
            /// Appends the remembered parameter, not the current one.
            /// </summary>
            public string AddSecTReqParam(string reqS)
            {
                return reqS + _preSecT;
            }

            /// <summary>
            /// Runs f only when the current parameter differs from the remembered one, then
            /// remembers the current one, so f fires once per change. With
            /// "&amp;TargetSecurityTypes=1,2" remembered and type 2 cleared, the first call runs f
            /// and a second call does not.
            /// </summary>
            public void IfChangedF(FSharpFunc<Unit, Unit> f)
            {
                if (!string.Equals(_preSecT, toParam(getSecTs(), null)))
                {
                    f.Invoke(null);
                }
                _preSecT = toParam(getSecTs(), null);
            }
        }

        [Serializable]
        public class ForeignSettingItem : ViewModelBase
        {
            private readonly int _secT;
            private readonly string _name;
            private readonly CommonUtil.Subject<bool> _selectedSub;
            /// <summary>
            /// While false, the Selected setter ignores writes; the manager clears it to lock the
            /// only selected item.
            /// </summary>
            private bool canSelect = true;

            public ForeignSettingItem(int secT, string name, bool selected)
            {
                _secT = secT;
                _name = name;
                _selectedSub = new CommonUtil.Subject<bool>(selected);
            }

            private void setCanSelect(bool v)
            {
                canSelect = v;
                RaisePropertyChanged(nameof(CanSelect));
            }

            public int SecT
            {
                get { return _secT; }
            }

            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// A write is dropped when the item is locked or the value is unchanged, and no
            /// notification is raised in either case.
            /// </summary>
            public bool Selected
            {
                get { return _selectedSub.Value; }
                set
                {
                    if (canSelect && value != _selectedSub.Value)
                    {
                        _selectedSub.Value = value;
                        RaisePropertyChanged(nameof(Selected));
                    }
                }
            }

            public IObservable<bool> SelectedOb
            {
                get { return _selectedSub.AsObservable(); }
            }

            public bool CanSelect
            {
                get { return canSelect; }
                set { setCanSelect(value); }
            }
        }

        public interface IForeignSettingMgr
        {
            ForeignSettingItem[] Items { get; }
        }

        [Serializable]
        public class ForeignSettingMgr : IForeignSettingMgr
        {
            internal Storage.IStorageMgr _storage = null;
            internal string _fileName = "";
            internal ForeignSettingItem[] _items = new ForeignSettingItem[0];

            /// <summary>
            /// One item per entry of foreignSecTMap, selected as last saved (an entry never saved is
            /// selected); each selection change is locked or unlocked and saved.
            /// </summary>
            public ForeignSettingMgr()
            {
                _storage = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
                _fileName = "foreignSetting.json";
                FSharpOption<string> text = _storage.ReadAsString(_fileName);
                // A missing file gives no saved entries. Otherwise the array under
                // "ForeignSettingItems" is read, each element holding SecT and Selected.
                var saved = text == null ? new Newtonsoft.Json.Linq.JToken[0] : Newtonsoft.Json.Linq.JToken.Parse(text.Value)["ForeignSettingItems"].ToArray();
                // The first saved entry with a matching SecT decides the flag. Saved entries for
                // types absent from the map are never consulted.
                _items = CreateItems(FuncConvert.FromFunc<int, bool>(secT =>
                    saved.Where(x => (int)x["SecT"] == secT).Select(x => (bool)x["Selected"]).DefaultIfEmpty(true).First()));
                // These subscriptions make later selection changes trigger setCanSelect and save.
                foreach (var item in _items)
                {
                    SubscribeSelection(this, item);
                }
                // Applies the lock to the restored state: a file with only one type selected
                // leaves that item locked from the start.
                setCanSelect();
            }

            ForeignSettingItem[] IForeignSettingMgr.Items
            {
                get { return _items; }
            }

            /// <summary>
            /// Produces {"SecT": n, "Selected": b}, the shape the constructor reads back.
            /// </summary>
            internal JsonRenderUtil.JRVal settingToJson(ForeignSettingItem item)
            {
                return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[]
                {
                    Tuple.Create("SecT", JsonRenderUtil.JRVal.NewJRInt(item.SecT)),
                    Tuple.Create("Selected", JsonRenderUtil.JRVal.NewJRBool(item.Selected))
                }));
            }

            internal JsonRenderUtil.JRVal settingsToJson(ForeignSettingItem[] items)
            {
                return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[]
                {
                    Tuple.Create("ForeignSettingItems", JsonRenderUtil.JRVal.NewJRArr(ListModule.OfSeq(items.Select(settingToJson))))
                }));
            }

            /// <summary>
            /// With exactly one item selected, only that item is locked; any other count unlocks
            /// all items. For example, selecting B while A alone is selected gives two selected
            /// items, so A is unlocked; clearing A then leaves B alone and locks it.
            /// </summary>
            internal void setCanSelect()
            {
                var selectedItems = _items.Where(x => x.Selected).ToArray();
                if (selectedItems.Length == 1)
                {
                    selectedItems[0].CanSelect = false;
                    return;
                }
                foreach (var item in _items)
                {
                    lab(item);
                }
            }

            /// <summary>
            /// With zero or several items selected, every item may be selected or cleared again.
            /// </summary>
            internal void lab(ForeignSettingItem item)
            {
                item.CanSelect = true;
            }

            /// <summary>
            /// A failed write is logged and the user is told to retry.
            /// </summary>
            internal FSharpAsync<Unit> lac(Exception ex)
            {
                return ViewInteraction.exLogAlert("ForeignSetting save failed", ex);
            }

            /// <summary>
            /// Writes every item, not just the changed one, to the same file. Errors from rendering
            /// or writing are passed to lac instead of escaping.
            /// </summary>
            internal void save()
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                var write = builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                {
                    _storage.WriteAsString(_fileName, JsonRenderUtil.renderJson(settingsToJson(_items)));
                    return builder.Zero();
                }));
                var guarded = builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                    builder.TryWith(write, FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(lac))));
                // StartImmediate begins on the calling thread, so the write itself runs before
                // save returns.
                FSharpAsync.StartImmediate(guarded, null);
            }
        }

        [Serializable]
        public class ForeignSettingVM : ViewModelBase
        {
            /// <summary>
            /// Holds the manager's own item array, so toggles made here reach the manager's
            /// subscriptions and the saved file.
            /// </summary>
            internal ForeignSettingItem[] _defSecTItems;

            public ForeignSettingVM()
            {
                _defSecTItems = ((IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(IForeignSettingMgr))).Items;
            }

            /// <summary>
            /// Each read wraps the same array in a new collection.
            /// </summary>
            public Items.ObservableItems<ForeignSettingItem> DefSecTList
            {
                get { return new Items.ObservableItems<ForeignSettingItem>(_defSecTItems); }
            }

            /// <summary>
            /// Each read builds a new command around select.
            /// </summary>
            public ICommand SelectCmd
            {
                get { return VmUtil.toEverCmd(FuncConvert.FromAction<object>(select)); }
            }

            /// <summary>
            /// The command parameter must be a ForeignSettingItem. The toggle goes through the
            /// Selected setter, so a locked item stays selected.
            /// </summary>
            internal void select(object obj)
            {
                var x = (ForeignSettingItem)obj;
                x.Selected = !x.Selected;
            }
        }
    }
}
