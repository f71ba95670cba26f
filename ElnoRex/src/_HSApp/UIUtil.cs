using System;
using System.Linq;
using MELSALIN.Common;
using Xamarin.Forms;
using static MELSALIN.Model.ViewMessage;

namespace _HSApp
{
    static class UIUtil
    {
        /// <summary>
        /// Turns Alert and Confirm view messages into dialogs; any other tag is only logged.
        /// </summary>
        public static void HandleViewEvent(VisualElement elem, MELSALIN.Model.ViewMessage msg)
        {
            switch (msg.Tag)
            {
                case MELSALIN.Model.ViewMessage.Tags.VMAlert:
                    var cmd = (MELSALIN.Model.ViewMessage.VMAlert)msg;

                    // Alert passes null to okF because the callback takes no meaningful argument.
                    ShowAlert("", cmd.message, new[] { Tuple.Create(cmd.btnS, true, new Action(() => cmd.okF.Invoke(null))) });
                    break;
                case MELSALIN.Model.ViewMessage.Tags.VMConfirm:
                    var omsg = (VMConfirm)msg;
                    ShowAlert("", omsg.message, new[] {
                            Tuple.Create(omsg.cancelBtnS, true, new Action(()=> omsg.cont.Invoke(false))),
                            Tuple.Create(omsg.okBtnS, false, new Action(()=>omsg.cont.Invoke(true)))}
                    );

                    break;
                default:
                    Log.error($"unknownMsg-{msg}");
                    break;
            }

        }

        /// <summary>
        /// Entries are (label, isCancel, action). Exactly one must be flagged true, or First
        /// throws.
        /// </summary>
        public static async void ShowAlert(string title, string message, Tuple<string, bool, Action>[] actions)
        {
            // The sheet has no separate title field, so title and message are joined with "/".
            var actionS = await Application.Current.MainPage
                .DisplayActionSheet(
                title + "/" + message
                , actions.First(action => action.Item2).Item1
                , null
                , actions.Where(action => !action.Item2).Select(action => action.Item1).ToArray()
            );

            // Labels must be unique, since the first match wins. A dismissal result that matches
            // no label runs the cancel entry.
            (actions.FirstOrDefault(action => action.Item1 == actionS) ?? actions.First(action => action.Item2)).Item3();
        }
    }
}
