/*
 * Holds the completion source behind the walkthrough module's property, null until assigned.
 */
using System.Threading.Tasks;
using System.Diagnostics;

namespace Trading.Orders {
  static class WalkthroughState {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static TaskCompletionSource<int> FinSource;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int FinFlag;

    static WalkthroughState() {
      FinSource = null;
    }
  }
}
