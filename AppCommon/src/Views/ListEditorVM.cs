using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace AppCommon.Views {

  /// <summary>
  /// View model of ListEditorView: StartItems are the rows as given; EditedItemsSub holds them in
  /// the order the user left them (ListEditorView writes it after each move) and starts as
  /// StartItems.
  /// </summary>
  public class ListEditorVM : ViewModelBase {

    public object[] StartItems { get; }

    public CommonUtil.Subject<object[]> EditedItemsSub { get; }

    public ListEditorVM(object[] items) {
      StartItems = items;
      EditedItemsSub = new CommonUtil.Subject<object[]>(items);
    }
  }

}
