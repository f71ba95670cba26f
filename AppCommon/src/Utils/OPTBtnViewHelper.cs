/*
 * Ties a view to the OPTBtnVM in its BindingContext. On each context change it disposes earlier
 * subscriptions, subscribes to the On, Enable, Visible and Name subjects, and forwards each change
 * to the matching callback. A color pattern change replays all four callbacks through a handler
 * that holds the helper only weakly, so the static event does not keep the helper alive.
 * IsEnableTapImpl must be set before the context changes for the tap command to be attached.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Utils
{
    public class OPTBtnViewHelper
    {
        IDisposable _btnOn;
        IDisposable _btnEnable;
        IDisposable _btnVisible;
        IDisposable _btnName;

        ModelCommonUtil.OPTBtnVM _vm;
        View _view;
        public Action<ModelCommonUtil.OPTBtnVM> OnChanged;
        public Action<ModelCommonUtil.OPTBtnVM> NameChanged;
        public Action<ModelCommonUtil.OPTBtnVM> EnableChanged;
        public Action<ModelCommonUtil.OPTBtnVM> VisibleChanged;
        public bool IsEnableTapImpl { get; set; } = false;
        TapGestureRecognizer _tapGestureRecognizer = null;
        WeakColorPatternHandler _colorHandler;

        public OPTBtnViewHelper(View view)
        {
            _view = view;
            _view.BindingContextChanged += _view_BindingContextChanged;
            _colorHandler = new WeakColorPatternHandler(this);
        }

        private void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
        {
            this.SetPropertys(_vm);
        }

        /// <summary>
        /// When the owner has been collected, the next color event removes this handler from the
        /// static event.
        /// </summary>
        private class WeakColorPatternHandler
        {
            readonly WeakReference<OPTBtnViewHelper> _owner;

            public WeakColorPatternHandler(OPTBtnViewHelper owner)
            {
                _owner = new WeakReference<OPTBtnViewHelper>(owner);
            }

            public void Handle(string name, Dictionary<string, Color> pattern)
            {
                OPTBtnViewHelper owner;
                if (_owner.TryGetTarget(out owner))
                    owner.ColorPatternUtil_ColorPatternChanged(name, pattern);
                else
                    ColorPatternUtil.ColorPatternChanged -= Handle;
            }
        }

        private void _view_BindingContextChanged(object sender, EventArgs e)
        {
            // Removing before the later add keeps at most one registration per helper; with a null
            // context it stays removed, so color changes replay nothing.
            ColorPatternUtil.ColorPatternChanged -= _colorHandler.Handle;
            var hash = _view.BindingContext != null ? _view.BindingContext.GetHashCode() : -1;

            if (_btnOn != null) _btnOn.Dispose();
            if (_btnEnable != null) _btnEnable.Dispose();
            if (_btnVisible != null) _btnVisible.Dispose();
            if (_btnName != null) _btnName.Dispose();

            // A context of another type throws InvalidCastException here.
            var vm = (ModelCommonUtil.OPTBtnVM)_view.BindingContext;
            if (vm != null)
            {
                _vm = vm;

                _btnOn = vm.OnSub.AsObservable().WeakSubscribe<bool>(_ => OnChanged?.Invoke(vm));
                _btnEnable = vm.EnableSub.AsObservable().WeakSubscribe<bool>(_ => EnableChanged?.Invoke(vm));
                _btnVisible = vm.VisibleSub.AsObservable().WeakSubscribe<bool>(_ => VisibleChanged?.Invoke(vm));
                _btnName = vm.NameSub.AsObservable().WeakSubscribe<string>(_ => NameChanged?.Invoke(vm));

                if (this.IsEnableTapImpl)
                {
                    // The recognizer is created once and reused; later view models only swap its
                    // Command.
                    if (_tapGestureRecognizer == null)
                        _view.GestureRecognizers.Add(_tapGestureRecognizer = new TapGestureRecognizer());
                    _tapGestureRecognizer.Command = vm.Command;
                }

                ColorPatternUtil.ColorPatternChanged += _colorHandler.Handle;
            }
        }

        /// <summary>
        /// Invokes the four callbacks in a fixed order (On, Enable, Visible, Name); the color event
        /// calls it to reapply the current view model.
        /// </summary>
        public void SetPropertys(ModelCommonUtil.OPTBtnVM vm)
        {
            OnChanged?.Invoke(vm);
            EnableChanged?.Invoke(vm);
            VisibleChanged?.Invoke(vm);
            NameChanged?.Invoke(vm);
        }
    }
}
