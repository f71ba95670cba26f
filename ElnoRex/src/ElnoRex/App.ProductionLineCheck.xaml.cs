/*
 * Decides from the current production line and the loaded model whether a skip or pass alteration
 * is recorded. It sends that record through a caller-supplied data call and then mirrors the
 * outcome on the model on the main thread. CheckExceptionProc picks the exception check type from
 * the line's place code, device name and equipment ids, and CheckSkipOperation passes that type to
 * DMSVMisc.AbormalTmprSkipOperation. CheckSkipOperation then builds the AlterSkip and TracePFAlter
 * records from one set of values and wraps them in a PFAlterSkipDataCond. CreateRoundLabelTemplate
 * stands apart and builds the rounded label control template from application resources.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Controls;
using ElnoRex.Views;

using MELSALIN.Model;
using Xamarin.Forms.Internals;

namespace ElnoRex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : AppCommon.AppBase
	{
        /// <summary>
        /// dm.model use, (1)#23087, 2016-07-05
        /// Ausnahme label, BGA, PQFN
        /// für ausnahme anlagen, die richtige Prüfung mitgeben.
        /// per programm issta-essa-equipment-recipe_code.
        /// </summary>
        private static string CheckExceptionProc( DMModel torvatra )
        {
            // With no production line the result is the empty string, the same as for a line that
            // passes none of the tests below.
            if (GlobalVar.ProductionLine == null)
                return "";

            var prodLn = GlobalVar.ProductionLine;
            // Every matching test assigns the same checkall label value, so the result is either
            // that value or the empty string.
            string exceptionChk = "";
            // Place codes starting with ISSTA and with ESSA run the same four tests in the same
            // order, and the first match wins. For example, PlaceCode "ISSTA1" with DeviceName
            // "HIPSR-2" stops at the second test and returns the checkall label, while a place
            // code starting with neither prefix returns the empty string.
            if (prodLn.PlaceCode.StartsWith("ISSTA"))
            {
                // The first two tests check the line's DeviceName for null before StartsWith. The
                // third takes the device name from the model's MCaseId instead, and matches CGBLA
                // or CGBLG.
                if (prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("EULAA_"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("HIPSR-"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (torvatra.MCaseId.GetDeviceName().StartsWith("CGBLA") || torvatra.MCaseId.GetDeviceName().StartsWith("CGBLG"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (((prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("NLQI-")) &&
                            (prodLn.ESSAEquipLuid.ToString() == "4289" || // SPTA02803SM2 placeLine 'EMAFL701 genProc (ESSA)'
                            ( prodLn.ESSAEquipLuid.ToString() == "3849" ||
                              prodLn.ISSTAEquipLuid.ToString() == "3844" || // SPTA02803IMM5 placeLine 'EMAFL701'
                              prodLn.ISSTAEquipLuid.ToString() == "3912" || // SPTA02803IMM7 placeLine 'EAACLINT76'
                              prodLn.ISSTAEquipLuid.ToString() == "3978" // SPTA02803IMM3 placeLine 'EAICLINT26'
                             )
                            ))
                    )
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
            }
            else if (prodLn.PlaceCode.StartsWith("ESSA"))
            {
                // The last test needs a DeviceName starting with NLQI- together with ESSAEquipLuid
                // 4289 or 3849, or ISSTAEquipLuid 3844, 3912 or 3978. Each id is compared through
                // its ToString() form.
                if (prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("EULAA_"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("HIPSR-"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (torvatra.MCaseId.GetDeviceName().StartsWith("CGBLA") || torvatra.MCaseId.GetDeviceName().StartsWith("CGBLG"))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
                else if (((prodLn.DeviceName != null && prodLn.DeviceName.StartsWith("NLQI-")) &&
                            (prodLn.ESSAEquipLuid.ToString() == "4289" || // SPTA02803SM2 placeLine 'EMAFL701 genProc (ESSA)'
                            ( prodLn.ESSAEquipLuid.ToString() == "3849" ||
                              prodLn.ISSTAEquipLuid.ToString() == "3844" || // SPTA02803IMM5 placeLine 'EMAFL701'
                              prodLn.ISSTAEquipLuid.ToString() == "3912" || // SPTA02803IMM7 placeLine 'EAACLINT76'
                              prodLn.ISSTAEquipLuid.ToString() == "3978" // SPTA02803IMM3 placeLine 'EAICLINT26'
                             )
                            )))
                    exceptionChk = GlobalVar.exProc2_Chk_type_checkall_label;
            }

            return exceptionChk;
        }
        /// <summary>
        /// DM.App use PlF5 or APKKey, (2)#24132, 2016-08-04
        /// </summary>
        public static void CheckSkipOperation(System.Func<AppCommon.DMUser, string, PFAlterSkipDataCond, AppCommon.DMReqDataContractor.DMEResult> dmClDataProc)
        {
            // No signed-in user, or a user with an empty UserId, ends the call before anything is
            // read or sent; AltUser below relies on this.
            if (LoginViewModel.Instance.User == null || LoginViewModel.Instance.User.UserId == "")
                return;

            // The null-conditional covers both a missing ModelCase and a missing DMModel, and
            // either case returns without writing a record.
            if (ModelViewStation.Instance.ModelCase?.DMModel == null)
                return;

            DMModel mdl = ModelViewStation.Instance.ModelCase.DMModel;

            // The check type is computed first because it feeds the skip decision and is also
            // stored, unchanged, in SkipClearExceptionPartType.
            string exceptionChk = CheckExceptionProc(mdl);

            string skipType = DMSVMisc.AbormalTmprSkipOperation(mdl, GlobalVar.SubAssyConfig.AppDMTmprSkip, exceptionChk);

            // A null skipType means no record is sent and the model is left as it is; any other
            // value becomes AltCode.
            if (skipType != null)
            {
                // Only the exact value "Skip" gets the Skip condition message and the UnTest,
                // AppDMTmprCond and UnSkipClearCond fields. Any other non-null skipType gets Pass
                // condition and empty strings for those three fields. The DM data settings are
                // copied from AlterItem.DefaultObj.
                var item = new DataSet.AlterSkip()
                {
                    DmDataName = AlterItem.DefaultObj.DmDataName,
                    DmIgnoreSpecData = AlterItem.DefaultObj.DmIgnoreSpecData,
                    DmIgnoreExportData = AlterItem.DefaultObj.DmIgnoreExportData,
                    AltCode = skipType,
                    AltMessage = skipType == "Skip" ? "Skip condition" : "Pass condition",

                    AltUser = LoginViewModel.Instance.User.UserId,
                    AltDate = DateTime.Now,
                    AltIgnoreDmData = false,

                    SkipToPFResult = skipType == "Skip" ? "UnTest" : "",
                    SkipCond = skipType == "Skip" ? "AppDMTmprCond" : "",
                    SkipClearCond = skipType == "Skip" ? "UnSkipClearCond" : "",
                    SkipClearExceptionPartType = exceptionChk,

                    ApplyDev = false,
                    SkipUnitId = "",
                    SkipModule = "",
                    SkipBranoriaProc = "",
                    SkipBranoriaEquip = ""
                };

                // The trace record repeats the user, code, message and skip scope of item, so both
                // records describe the same alteration. PFRegMC and AltDate each read DateTime.Now
                // separately, so they may differ slightly.
                var pfalt = new TracePFAlter()
                {
                    PFRegMC = DateTime.Now,
                    PFRegUser = item.AltUser,

                    Ignore = null,
                    MCaseId = mdl.MCaseId,
                    SkipCode = item.AltCode,
                    Message = item.AltMessage,
                    DevSkip = item.ApplyDev,
                    SkipUnitId = item.SkipUnitId ?? "",
                    SkipModule = item.SkipModule ?? "",
                    SkipBranoriaProc = item.SkipBranoriaProc ?? "",
                    SkipBranoriaEquip = item.SkipBranoriaEquip ?? "",
                };

                var pfAlt = new PFAlterSkipDataCond(item, pfalt, mdl);

                // The data call runs synchronously with the operation name
                // ApplyUserAlterSkipToTORVATRA, and it finishes before any model change is queued.
                string result = dmClDataProc(LoginViewModel.Instance.User, "ApplyUserAlterSkipToTORVATRA", pfAlt).ToString();
                // The model changes are queued on the main thread, so this method can return
                // before they are applied.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The lambda reads ModelViewStation.Instance.ModelCase.DMModel again when it
                    // runs instead of using mdl, so it updates whichever model is current at that
                    // moment. The assignments sit between BeginUpdate and EndUpdate, and any new
                    // model change belongs inside that pair too.
                    ModelViewStation.Instance.ModelCase.DMModel.BeginUpdate();

                    // Skip is true only when AltCode is exactly "Skip"; a pass result sets it to
                    // false.
                    ModelViewStation.Instance.ModelCase.DMModel.Skip = item.AltCode == "Skip";
                    ModelViewStation.Instance.ModelCase.DMModel.Message = item.AltMessage;
                    ModelViewStation.Instance.ModelCase.DMModel.AlterSource = new AlterSkipSource(item);

                    ModelViewStation.Instance.ModelCase.DMModel.EndUpdate();
                });
            }
        }

        /// <summary>
        /// Rounded label template: background, text and text color come from the templated control,
        /// the whole template is dimmed through the opacity converter while the sub function is disabled.
        /// </summary>
        private ControlTemplate CreateRoundLabelTemplate()
        {
            // The factory runs each time the template is applied, so OpaqueConv and LFont are
            // looked up in Resources at that point. A missing key throws, and an LFont that is not
            // a double fails the cast.
            return new ControlTemplate(() =>
            {
                // InputTransparent on both the grid and the label lets touches reach the control
                // the template belongs to.
                var grid = new Grid { InputTransparent = true };
                // Opacity follows EnableSub.Value on the templated control's BindingContext,
                // passed through OpaqueConv.
                grid.SetBinding(VisualElement.OpacityProperty,
                    new TemplateBinding("BindingContext.EnableSub.Value", converter: (IValueConverter)Resources["OpaqueConv"]));
                // The grid has three columns of 10, star and 10 in one 40-unit row. Both children
                // span all three columns, so they cover the full width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 10 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 10 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 40 });

                var background = new RoundRectView();
                Grid.SetRow(background, 0);
                Grid.SetColumn(background, 0);
                Grid.SetColumnSpan(background, 3);
                background.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("BackColor"));
                // A corner radius of 20 is half the 40-unit row height, which makes the ends fully
                // round. The stroke uses the background colour and has zero width, so no outline
                // shows.
                background.SetValue(RoundRectView.CornerRadiusProperty, 20f);
                background.SetBinding(RoundRectView.StrokeColorProperty, new TemplateBinding("BackColor"));
                background.SetValue(RoundRectView.StrokeWidthProperty, 0f);
                grid.Children.Add(background);

                // Android centres the label, iOS stretches it across the cell, and any other
                // platform places it at the start.
                LayoutOptions labelOptions =
                    Device.RuntimePlatform == Device.Android ? LayoutOptions.Center
                    : Device.RuntimePlatform == Device.iOS ? LayoutOptions.Fill
                    : LayoutOptions.Start;

                var label = new AdjustLabel
                {
                    Margin = new Thickness(4, 4),
                    FontSize = (double)Resources["LFont"],
                    HorizontalTextAlignment = TextAlignment.Center,
                    InputTransparent = true,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = labelOptions,
                    VerticalOptions = labelOptions
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 3);
                // The label's text and text colour come from the templated control's Text and
                // TextColor properties.
                label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                label.SetBinding(Label.TextColorProperty, new TemplateBinding("TextColor"));
                grid.Children.Add(label);

                return grid;
            });
        }
    }
}
