/*
 * A tappable button control whose text and background colours follow an OPTBtnVM's colour
 * subjects, mapped onto configurable colour properties. Its inner BtnFaceView switches between a
 * default and a picker control template. OPTBtnView supplies the XAML face and calls
 * SetupPropertys after InitializeComponent, which loads theme colours and templates from
 * application resources. On each binding context change, the old subscriptions are disposed, new
 * ones are made to the colour subjects, and the face receives the same binding context. A tap runs
 * the view model's command only when it can execute.
 */
using System;
using MELSALIN.Model;
using MELSALIN.Common;
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive;
using AppCommon.Util;
using System.ComponentModel;
using AppCommon.Controls;
using System.Runtime.CompilerServices;
using static MELSALIN.Model.ModelCommonUtil;

namespace AppCommon.Views
{
    public abstract class OPTBtnViewBase : ContentView
    {
        /// <summary>
        /// The base finds the face by the name "btn", while OPTBtnView returns its generated field
        /// instead. The face can be null before the XAML is loaded, so every caller checks it.
        /// </summary>
        public virtual BtnFaceView BtnFace => this.FindByName<BtnFaceView>("btn");

        #region properties

        public static readonly BindableProperty AdjustFontSizeProperty =
            BindableProperty.Create("AdjustFontSize", typeof(bool), typeof(OPTBtnViewBase), false, BindingMode.TwoWay,null,null);
        public bool AdjustFontSize
        {
            get { return (bool)GetValue(AdjustFontSizeProperty); }
            set { SetValue(AdjustFontSizeProperty, value); }
        }

        public static readonly BindableProperty AsPickerProperty =
            BindableProperty.Create("AsPicker", typeof(bool), typeof(OPTBtnView), false, BindingMode.TwoWay,null,null);
        public bool AsPicker
        {
            get { return (bool)GetValue(AsPickerProperty); }
            // Only this setter triggers a layout pass directly; values set through bindings or
            // styles reach the template switch through OnPropertyChanged.
            set { SetValue(AsPickerProperty, value); UpdateChildrenLayout(); }
        }


        /// <summary>
        /// Defaults to 15, and each change is copied to the face when it exists.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(double), typeof(OPTBtnView), 15.0, BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).FontSizePropertyChanged((double)newValue));
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        private void FontSizePropertyChanged(double newValue)
        {
            if (BtnFace != null)
                BtnFace.FontSize = newValue;
        }


        /// <summary>
        /// A change to either text colour recomputes TextColor from the view model's current text
        /// colour state.
        /// </summary>
        public static readonly BindableProperty NormalTxtColorProperty =
            BindableProperty.Create("NormalTxtColor", typeof(Color), typeof(OPTBtnView), new Color(), BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetColorByTxtColorSub());
        public Color NormalTxtColor
        {
            get { return (Color)GetValue(NormalTxtColorProperty); }
            set { SetValue(NormalTxtColorProperty, value);}
        }


        public static readonly BindableProperty DisableTxtColorProperty =
            BindableProperty.Create("DisableTxtColor", typeof(Color), typeof(OPTBtnView), new Color(), BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetColorByTxtColorSub());
        public Color DisableTxtColor
        {
            get { return (Color)GetValue(DisableTxtColorProperty); }
            set { SetValue(DisableTxtColorProperty, value);}
        }


        /// <summary>
        /// A change to any of the three background colours reruns the background mapping.
        /// </summary>
        public static readonly BindableProperty OnBtnColorProperty =
            BindableProperty.Create("OnBtnColor", typeof(Color), typeof(OPTBtnView), new Color(), BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetColorByBkColorSub());
        public Color OnBtnColor
        {
            get { return (Color)GetValue(OnBtnColorProperty); }
            set { SetValue(OnBtnColorProperty, value);}
        }


        public static readonly BindableProperty OffBtnColorProperty =
            BindableProperty.Create("OffBtnColor", typeof(Color), typeof(OPTBtnView), new Color(), BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetColorByBkColorSub());
        public Color OffBtnColor
        {
            get { return (Color)GetValue(OffBtnColorProperty); }
            set { SetValue(OffBtnColorProperty, value);}
        }


        public static readonly BindableProperty DisableBtnColorProperty =
            BindableProperty.Create("DisableBtnColor", typeof(Color), typeof(OPTBtnView), new Color(), BindingMode.TwoWay, null, 
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetColorByBkColorSub());
        public Color DisableBtnColor
        {
            get { return (Color)GetValue(DisableBtnColorProperty); }
            set { SetValue(DisableBtnColorProperty, value);}
        }


        /// <summary>
        /// A change to either template reapplies whichever template AsPicker currently selects.
        /// </summary>
        public static readonly BindableProperty DefaultTemplateProperty =
            BindableProperty.Create("DefaultTemplate", typeof(ControlTemplate), typeof(OPTBtnViewBase), null, BindingMode.TwoWay, null,
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetBtnFaceTamplate(((OPTBtnViewBase)bindableObject).AsPicker));
        public ControlTemplate DefaultTemplate
        {
            get { return (ControlTemplate)GetValue(DefaultTemplateProperty); }
            set { SetValue(DefaultTemplateProperty, value); }
        }


        public static readonly BindableProperty PickerTemplateProperty =
            BindableProperty.Create("PickerTemplate", typeof(ControlTemplate), typeof(OPTBtnViewBase), null, BindingMode.TwoWay, null,
                (bindableObject, oldValue, newValue) => ((OPTBtnViewBase)bindableObject).SetBtnFaceTamplate(((OPTBtnViewBase)bindableObject).AsPicker));
        public ControlTemplate PickerTemplate
        {
            get { return (ControlTemplate)GetValue(PickerTemplateProperty); }
            set { SetValue(PickerTemplateProperty, value); }
        }

        /// <summary>
        /// Holds the last text colour computed from the view model, which is also copied to the
        /// face.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(BtnFaceView), Color.White, BindingMode.TwoWay);
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// The default value creator resolves the theme colour for each instance on first read, in
        /// place of the plain Color default.
        /// </summary>
        public static readonly BindableProperty BackColorProperty =
            BindableProperty.Create("BackColor", typeof(Color), typeof(BtnFaceView), new Color(), BindingMode.TwoWay,
                defaultValueCreator: _ => UIUtil.ToColor("ContentMainColor"));
        public Color BackColor
        {
            get { return (Color)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        #endregion

        
        /// <summary>
        /// Initialised to Color.Default.
        /// </summary>
        Color orgColor = Color.Default;

        /// <summary>
        /// Subscriptions to the current view model's colour subjects, disposed and replaced on
        /// every binding context change.
        /// </summary>
        IDisposable _txtDisp;
        IDisposable _btnDisp;
        OPTBtnVM _vm;

        public OPTBtnViewBase() { }

        /// <summary>
        /// Setting the five colours fires their change callbacks, which apply colours right away if
        /// a view model is already bound. Templates are filled from application resources only when
        /// still null, so values set in XAML are kept. The as cast gives null if a resource is not
        /// a ControlTemplate.
        /// </summary>
        protected void SetupPropertys()
        {
            NormalTxtColor = UIUtil.ToColor("BtnTxtColor");
            DisableTxtColor = UIUtil.ToColor("BtnDisableTxtColor");
            OnBtnColor = UIUtil.ToColor("AccentColor");
            OffBtnColor = UIUtil.ToColor("AccentOffColor");
            DisableBtnColor = UIUtil.ToColor("AccentDisableColor");

            if (DefaultTemplate == null)
            {
                DefaultTemplate = Application.Current.Resources["OPTBtnDefault"] as ControlTemplate;
            }
            if (PickerTemplate == null)
            {
                PickerTemplate = Application.Current.Resources["OPTBtnPicker"] as ControlTemplate;
            }
            SetBtnFaceTamplate(AsPicker);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Disposal happens before the type check, so a null or different context leaves no
            // subscription to the previous view model.
            _txtDisp?.Dispose();
            _btnDisp?.Dispose();
            if (!(BindingContext is OPTBtnVM vm))
                return;
            _vm = vm;
            // Each emission rereads the subject's current Value rather than using the emitted
            // item.
            _txtDisp = vm.TxtColorSub.AsObservable().WeakSubscribe(_ => SetColorByTxtColorSub());
            _btnDisp = vm.BkColorSub.AsObservable().WeakSubscribe(_ => SetColorByBkColorSub());
            // Without a face, the subscriptions stay active and still update TextColor and
            // BackColor, but no template or context is given to the face.
            if (BtnFace == null)
                return;
            SetBtnFaceTamplate(AsPicker);
            BtnFace.BindingContext = BindingContext;
        }

        protected void SetColorByBkColorSub()
        {
            if (BindingContext is OPTBtnVM vm)
            {
                BackColor = GetBackColor(vm);
                if (BtnFace != null)
                    BtnFace.BackColor = BackColor;
            }
        }

        /// <summary>
        /// Maps the background state: on, disable and off return the matching colour property. A
        /// custom colour is logged and falls through, as does a null view model, to the red return
        /// below.
        /// </summary>
        protected Color GetBackColor(OPTBtnVM vm)
        {
            if (vm != null)
            {
                var bkc = vm.BkColorSub.Value;
                if (bkc.IsBBCOn) return OnBtnColor;
                else if (bkc.IsBBCDisable) return DisableBtnColor;
                else if (bkc.IsBBCOff) return OffBtnColor;
                else if (bkc is BtnBkColor.BBCCustom cc) { Log.error($"OPTBtnView.OnBindingContextChanged.customColor come s={cc.Item}"); }
            }

            return Color.Red; //デバッグ用
        }

        protected virtual void SetColorByTxtColorSub()
        {
            if (BindingContext is OPTBtnVM vm)
            {
                TextColor = GetTextColor(vm);
                if (BtnFace != null)
                    BtnFace.TextColor = TextColor;
            }
        }

        /// <summary>
        /// Maps the text state: normal and disable return the matching colour property. A custom
        /// colour is logged and, like a null view model, falls through to red.
        /// </summary>
        Color GetTextColor(OPTBtnVM vm)
        {
            if (vm != null)
            {
                var tc = vm.TxtColorSub.Value;
                if (tc.IsBTCNormal) return NormalTxtColor;
                else if (tc.IsBTCDisable) return DisableTxtColor;
                else if (tc is BtnTxtColor.BTCCustom cc) { Log.error($"OPTBtnView.OnBindingContextChanged.customColor come s={cc.Item}"); }
            }

            return Color.Red; //デバッグ用
        }

        /// <summary>
        /// Catches AsPicker changes made by bindings or styles, which bypass the CLR setter, so the
        /// face template always follows the current value.
        /// </summary>
        protected override void OnPropertyChanged(
            [CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(AsPicker))
            {
                SetBtnFaceTamplate(AsPicker);
            }
        }

        /// <summary>
        /// Called from property callbacks, setup, binding changes and the AsPicker path, so it
        /// returns early while the face is missing.
        /// </summary>
        public void SetBtnFaceTamplate(bool asPicker)
        {
            if (BtnFace == null)
                return;
            if (asPicker)
            {
                BtnFace.ControlTemplate = PickerTemplate;
            }
            else
            {
                BtnFace.ControlTemplate = DefaultTemplate;
            }
            UpdateChildrenLayout();
        }

        /// <summary>
        /// Runs the view model's command with a null parameter only when CanExecute(null) allows
        /// it.
        /// </summary>
        protected virtual void OnTapped(object sender, EventArgs args)
        {
            if (BindingContext is OPTBtnVM vm)
            {
                if (vm.Command.CanExecute(null))
                {
                    vm.Command?.Execute(null);
                }
            }
        }

        void Btn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

    }

    public partial class OPTBtnView : OPTBtnViewBase
    {
        /// <summary>
        /// Returns the field generated from the XAML rather than looking the face up by name.
        /// </summary>
        public override BtnFaceView BtnFace => btn;

        public OPTBtnView()
        {
            // InitializeComponent must run before SetupPropertys so the face exists when colours
            // and templates are applied.
            InitializeComponent();
            SetupPropertys();
        }
    }
}
