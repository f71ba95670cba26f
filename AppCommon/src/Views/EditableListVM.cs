/*
 * View model for a popup that edits row visibility. When built, it snapshots each row's visible
 * flag by symbol. On OK it hands the edited rows to OnClosing subscribers, and on Cancel it puts
 * the snapshot back. Both commands post VMClosePopup, so the popup closes either way.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views {

  public class EditableListVM : ListEditorVM {

    /// <summary>
    /// Snapshot of each row's VisibleSub value keyed by Symbol, read only by Cancel.
    /// </summary>
    private Dictionary<string, bool> storeCheck = new Dictionary<string, bool>();

    public Command OkCommand { get; set; }

    public Command CancelCommand { get; set; }

    public event EditClosingEventHandler OnClosing;

    /// <summary>
    /// Remembers each row's visibility for Cancel and wires OK and Cancel.
    /// </summary>
    public EditableListVM(List<EditableRowData> rows) : base(rows.ToArray()) {
      rows.ForEach(StoreVisible);
      OkCommand = new Command(ExecuteOk);
      CancelCommand = new Command(ExecuteCancel);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so the rows passed in must have distinct Symbol
    /// values.
    /// </summary>
    private void StoreVisible(EditableRowData x) => storeCheck.Add(x.Symbol, x.VisibleSub.Value);

    private void ExecuteOk() {
      // Items that are not EditableRowData become null entries in the list handed to subscribers.
      List<EditableRowData> xs = EditedItemsSub.Value.Select(o => o as EditableRowData).ToList();
      OnClosing?.Invoke(xs);
      GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
    }

    private void ExecuteCancel() {
      List<EditableRowData> xs = EditedItemsSub.Value.Select(o => o as EditableRowData).ToList();
      GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
      // Rows whose Symbol was not snapshotted keep their current flag, and OnClosing subscribers
      // are not told about a cancel.
      xs.ForEach(x => x.VisibleSub.Value = storeCheck.ContainsKey(x.Symbol) ? storeCheck[x.Symbol]
                                                                            : x.VisibleSub.Value);
    }

    /// <summary>
    /// Signature that page handlers such as OnEditClosing match so they can subscribe to OnClosing.
    /// </summary>
    public delegate void EditClosingEventHandler(List<EditableRowData> e);
  }

}
