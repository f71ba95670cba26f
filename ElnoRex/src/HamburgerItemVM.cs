using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Subject = MELSALIN.Common.CommonUtil.Subject<string>;

namespace ElnoRex.Views
{
    // The hamburger menu's sources and rows (HamburgerMenuVM builds them; HamburgerMenuView,
    // HamburgerMenuItemView and HamburgerMenuChildItemView show them).

    /// <summary>One entry of the menu's description, with the badge text shown on its row.</summary>
    public interface IMenuItemSource
    {
        Subject BadgeSSub { get; set; }
    }

    /// <summary>An entry that is one tab.</summary>
    public class TabInfoSingle : IMenuItemSource
    {
        public TabInfoSingle(TabInfo tabInfo) { TabInfo = tabInfo; }
        public TabInfo TabInfo { get; }
        public Subject BadgeSSub { get; set; }
    }

    /// <summary>An entry that opens onto the rows of several tabs.</summary>
    public class TabInfoGrouping : IMenuItemSource
    {
        public TabInfoGrouping(string name, string iconPath, TabInfo[] children)
        {
            Name = name;
            IconPath = iconPath;
            Children = children;
        }
        public string Name { get; }
        public string IconPath { get; }
        public TabInfo[] Children { get; }
        public Subject BadgeSSub { get; set; }
    }

    /// <summary>A grouping whose tab rows are followed by rows of their own (links and the like).</summary>
    public class MenuItemGroup : TabInfoGrouping
    {
        public MenuItemGroup(string name, string iconPath, TabInfo[] children, MorePageRowVM[] itemChildren)
            : base(name, iconPath, children)
        {
            ItemChildren = itemChildren;
        }
        public MorePageRowVM[] ItemChildren { get; }
    }

    /// <summary>
    /// A row of the menu: either one row that runs its command when tapped, or a header whose tap
    /// opens and closes its child rows (the arrow points up while they are shown).
    /// </summary>
    public class HamburgerItemVM
    {
        public HamburgerItemVM(string name, string iconPath, MorePageRowVM[] rowVMs, Subject badgeSSub)
            : this(name, (ImageSource)new FileImageSource() { File = iconPath }, rowVMs, badgeSSub) { }

        public HamburgerItemVM(string name, ImageSource imageSource, IEnumerable<MorePageRowVM> rowVMs, Subject badgeSSub)
        {
            Name = name;
            ImageSource = imageSource;
            BadgeSSub = badgeSSub;
            HasChildren = true;
            RowVMs = new MELSALIN.Common.CommonUtil.Subject<Items.ObservableItems<MorePageRowVM>>(new Items.ObservableItems<MorePageRowVM>(rowVMs.ToArray()));
            ArrowNameSub = new Subject("arrow_down.png");
            HeaderCommand = new Command(() => {
                IsOpenedSub.Value = !IsOpenedSub.Value;
                ArrowNameSub.Value = IsOpenedSub.Value ? "arrow_up.png" : "arrow_down.png";
            });
        }

        public HamburgerItemVM(MorePageRowVM rowVM, Subject badgeSSub)
        {
            Name = rowVM.Name;
            ImageSource = rowVM.ImageSource;
            BadgeSSub = badgeSSub;
            HeaderCommand = rowVM.NavCmd;
            RowVMs = new MELSALIN.Common.CommonUtil.Subject<Items.ObservableItems<MorePageRowVM>>(new Items.ObservableItems<MorePageRowVM>());
            ArrowNameSub = new Subject("arrow_next.png");
        }

        public string Name { get; }
        public ImageSource ImageSource { get; }
        public ICommand HeaderCommand { get; protected set; }
        public bool HasChildren { get; }
        public Subject BadgeSSub { get; }
        public MELSALIN.Common.CommonUtil.Subject<Items.ObservableItems<MorePageRowVM>> RowVMs { get; }
        public MELSALIN.Common.CommonUtil.Subject<bool> IsOpenedSub { get; } = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
        public Subject ArrowNameSub { get; }
    }

    /// <summary>The VIP banner row of a VIP user: its tap shows the commissions and benefits page.</summary>
    public class VipHamburgerItemVM : HamburgerItemVM
    {
        public VipHamburgerItemVM(object owner)
            : base(new MorePageRowVM { Name = "VIP" }, new Subject(""))
        {
            ShowAccountCommissionCmd = new Command(() => {
                var vm = MELSALIN.Services.resolve<ViewMgr>().TabInfoToVM(new TabInfo { TabKey = "AccountCommission", VMKey = "AccountCommission", Name = "手数料・特典表示" });
                GlobalDef.postVMsg(owner, ViewMessage.NewVMShowAsPopup(vm));
            });
            HeaderCommand = ShowAccountCommissionCmd;
        }

        public ICommand ShowAccountCommissionCmd { get; }
    }

    /// <summary>The VIP banner row gets its own template; every other row the standard one.</summary>
    public class HamburgerMenuDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StandardTemplate { get; set; }
        public DataTemplate VipTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => item is VipHamburgerItemVM ? VipTemplate : StandardTemplate;
    }
}
