using System;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// The settings menu: rows (MenuItem) grouped in sections (SectionVM) on the settings page
    /// (SettingVM), and the choice page a select row opens (SettingSelectVM).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SettingUtil
    {
        /// <summary>
        /// What a row does: a switch bound to a bool (SMBool), a row showing the current choice
        /// that opens a choice page (SMSelect), or a row that runs an action (SMView). The views
        /// bind the case fields by name (Type.valueSub.Value, Type.valSSub.Value, Type.vis).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class MenuItemType
        {
            public const int Tag_SMBool = 0;
            public const int Tag_SMSelect = 1;
            public const int Tag_SMView = 2;

            public abstract int Tag { get; }

            public bool IsSMBool => Tag == Tag_SMBool;
            public bool IsSMSelect => Tag == Tag_SMSelect;
            public bool IsSMView => Tag == Tag_SMView;

            public static MenuItemType NewSMBool(CommonUtil.Subject<bool> valueSub) => new SMBool(valueSub);
            public static MenuItemType NewSMSelect(CommonUtil.Subject<string> valSSub, FSharpFunc<Unit, Unit> tapF, bool vis) => new SMSelect(valSSub, tapF, vis);
            public static MenuItemType NewSMView(FSharpFunc<Unit, Unit> viewF) => new SMView(viewF);

            [Serializable]
            public sealed class SMBool : MenuItemType
            {
                internal readonly CommonUtil.Subject<bool> _valueSub;
                internal SMBool(CommonUtil.Subject<bool> valueSub) { _valueSub = valueSub; }
                public override int Tag => Tag_SMBool;
                public CommonUtil.Subject<bool> valueSub => _valueSub;
                public override string ToString() => "SMBool";
            }

            [Serializable]
            public sealed class SMSelect : MenuItemType
            {
                internal readonly CommonUtil.Subject<string> _valSSub;
                internal readonly FSharpFunc<Unit, Unit> _tapF;
                internal readonly bool _vis;
                internal SMSelect(CommonUtil.Subject<string> valSSub, FSharpFunc<Unit, Unit> tapF, bool vis)
                {
                    _valSSub = valSSub;
                    _tapF = tapF;
                    _vis = vis;
                }
                public override int Tag => Tag_SMSelect;
                /// <summary>The text of the current choice, shown at the row's end when vis.</summary>
                public CommonUtil.Subject<string> valSSub => _valSSub;
                public FSharpFunc<Unit, Unit> tapF => _tapF;
                public bool vis => _vis;
                public override string ToString() => "SMSelect";
            }

            [Serializable]
            public sealed class SMView : MenuItemType
            {
                internal readonly FSharpFunc<Unit, Unit> _viewF;
                internal SMView(FSharpFunc<Unit, Unit> viewF) { _viewF = viewF; }
                public override int Tag => Tag_SMView;
                public FSharpFunc<Unit, Unit> viewF => _viewF;
                public override string ToString() => "SMView";
            }
        }

        /// <summary>One row of the settings page. A tap runs the select or view row's action.</summary>
        [Serializable]
        public class MenuItem
        {
            internal readonly string _title;
            internal readonly MenuItemType _type;
            internal readonly ICommand _tapCmd;

            public MenuItem(string title, MenuItemType type)
            {
                _title = title;
                _type = type;
                _tapCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => tap()));
            }

            public string Title => _title;
            public MenuItemType Type => _type;
            public ICommand TapCmd => _tapCmd;

            internal void tap()
            {
                switch (_type)
                {
                    case MenuItemType.SMSelect s:
                        s._tapF.Invoke(null);
                        break;
                    case MenuItemType.SMView v:
                        v._viewF.Invoke(null);
                        break;
                    default:
                        // A switch row changes through its binding; a tap does nothing more.
                        break;
                }
            }
        }

        /// <summary>A titled group of rows.</summary>
        [Serializable]
        public class SectionVM
        {
            internal readonly string _title;
            internal readonly MenuItem[] _items;

            public SectionVM(string title, MenuItem[] items)
            {
                _title = title;
                _items = items;
            }

            public string Title => _title;
            // As ItemsView (the section's rows) binds it: an IItems.
            public MELSALIN.Model.Items.ObservableItems<MenuItem> Items => new MELSALIN.Model.Items.ObservableItems<MenuItem>(_items);
        }

        /// <summary>One choice of a SettingSelectVM; CheckedSub marks the current one.</summary>
        [Serializable]
        public class SettingSelectItemVM
        {
            internal readonly string _title;
            internal readonly CommonUtil.Subject<bool> _checkedSub;
            internal readonly ICommand _seleCmd;

            internal SettingSelectItemVM(string title, bool isChecked, FSharpFunc<Unit, Unit> seleF)
            {
                _title = title;
                _checkedSub = new CommonUtil.Subject<bool>(isChecked);
                _seleCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => seleF.Invoke(null)));
            }

            public string Title => _title;
            public CommonUtil.Subject<bool> CheckedSub => _checkedSub;
            public ICommand SeleCmd => _seleCmd;
        }

        /// <summary>
        /// A list of labelled choices for one value. Selecting a choice writes its value to the
        /// subject and moves the check mark; a change of the subject from elsewhere moves it too.
        /// </summary>
        [Serializable]
        public class SettingSelectVM : ViewModelBase
        {
            internal readonly string _title;
            internal SettingSelectItemVM[] _candidates;

            internal SettingSelectVM(string title)
            {
                _title = title;
                _candidates = new SettingSelectItemVM[0];
            }

            public string Title => _title;
            public SettingSelectItemVM[] Candidates => _candidates;

            internal void check(int idx)
            {
                for (int i = 0; i < _candidates.Length; i++)
                {
                    bool b = i == idx;
                    if (_candidates[i]._checkedSub.Value != b)
                        _candidates[i]._checkedSub.Value = b;
                }
            }
        }

        /// <summary>
        /// Index of the first candidate whose value equals v, or -1.
        /// </summary>
        internal static int indexOfValue<T>(FSharpList<Tuple<string, T>> cands, T v)
        {
            int i = 0;
            foreach (var c in cands)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c.Item2, v))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// The label of the candidate holding v; "" when none does.
        /// </summary>
        public static string toSeleLabel<T>(FSharpList<Tuple<string, T>> cands, T v)
        {
            int idx = indexOfValue(cands, v);
            return idx < 0 ? "" : ListModule.Item(idx, cands).Item1;
        }

        /// <summary>
        /// Choice page over cands for sub: the candidate equal to sub's value is checked, and a
        /// selection sets sub.
        /// </summary>
        public static SettingSelectVM toSeleVM<T>(string title, FSharpList<Tuple<string, T>> cands, CommonUtil.Subject<T> sub)
        {
            var vm = new SettingSelectVM(title);
            int cur = indexOfValue(cands, sub.Value);
            var items = new SettingSelectItemVM[ListModule.Length(cands)];
            int i = 0;
            foreach (var c in cands)
            {
                T v = c.Item2;
                items[i] = new SettingSelectItemVM(c.Item1, i == cur, FuncConvert.FromAction<Unit>(_ => sub.Value = v));
                i++;
            }
            vm._candidates = items;
            sub.Changed += (s, v) => vm.check(indexOfValue(cands, v));
            return vm;
        }

        /// <summary>
        /// A select row: shows the label of sub's current value (when vis) and, on a tap, the
        /// sender pushes a choice page over cands.
        /// </summary>
        public static MenuItem toSeleItem2<T>(object sender, string title, CommonUtil.Subject<T> sub, FSharpList<Tuple<string, T>> cands, bool vis)
        {
            var valSSub = new CommonUtil.Subject<string>(toSeleLabel(cands, sub.Value));
            sub.Changed += (s, v) => valSSub.Value = toSeleLabel(cands, v);
            FSharpFunc<Unit, Unit> tapF = FuncConvert.FromAction<Unit>(_ =>
                GlobalDef.postVMsg(sender, ViewMessage.NewVMShowAsNavPush(toSeleVM(title, cands, sub))));
            return new MenuItem(title, MenuItemType.NewSMSelect(valSSub, tapF, vis));
        }

        /// <summary>Polling-interval choice for n seconds: ("n秒", Some n).</summary>
        [Serializable]
        internal sealed class SecondsOptionFactory : FSharpFunc<int, Tuple<string, FSharpOption<int>>>
        {
            internal SecondsOptionFactory()
            {
            }

            public override Tuple<string, FSharpOption<int>> Invoke(int n)
            {
                return new Tuple<string, FSharpOption<int>>(n.ToString() + "秒", FSharpOption<int>.Some(n));
            }
        }
    }
}
