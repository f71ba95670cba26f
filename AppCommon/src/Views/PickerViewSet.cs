/*
 * Shows a transparent picker for a PickSet inside a grid, reports the chosen index to SelectedCont
 * and then removes the picker. The _showing flag blocks a second picker while one is open, and a
 * picker left over from an earlier call is removed before a new one is added. Android reports the
 * choice on SelectedIndexChanged and iOS on Unfocused, so each platform resets the flag in its own
 * handler.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
    class PickerViewSet
    {
        Grid _grid = null;
        Picker _curPicker = null;
        bool _showing = false;

        public PickerViewSet(Grid grid)
        {
            _grid = grid;
        }

        public void ShowPicker(PickSet pickSet)
        {
            // Runs on the main thread because it changes the grid's children and focuses a
            // control.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_showing == false)
                {
                    _showing = true;
                    if (_curPicker != null)
                    {
                        _grid.Children.Remove(_curPicker);
                    }

                    var picker = new Picker();
                    if (Device.OS == TargetPlatform.Android)
                    {
                        // Androidは選択したときに呼び出される
                        picker.SelectedIndexChanged += (object sender, EventArgs e) =>
                        {
                            if (picker.SelectedIndex >= 0)
                            {
                                pickSet.SelectedCont.Invoke(picker.SelectedIndex);
                                _showing = false;
                                picker.IsVisible = false;
                                picker.IsEnabled = false;
                                _grid.Children.Remove(picker);
                                _curPicker = null;
                            }
                        };
                        // When the Android picker is dismissed without a choice, SelectedIndex
                        // stays below zero and only the flag is reset. The hidden picker stays in
                        // the grid until the next call removes it as _curPicker.
                        picker.Unfocused += (object sender, FocusEventArgs e) =>
                        {
                            if (picker.SelectedIndex < 0)
                                _showing = false;
                        };
                    }
                    else if (Device.OS == TargetPlatform.iOS)
                    {
                        // iOSはフォーカスが外れたときに呼ばれる
                        picker.Unfocused += (object sender, FocusEventArgs e) =>
                        {
                            if (picker.SelectedIndex >= 0)
                                pickSet.SelectedCont.Invoke(picker.SelectedIndex);
                            _showing = false;
                            picker.IsVisible = false;
                            _grid.Children.Remove(picker);
                            _curPicker = null;
                        };
                    }

                    // 追加 
                    foreach (var pair in pickSet.Pairs)
                    {
                        picker.Items.Add(pair);
                    }
                    _grid.Children.Add(picker);
                    // Focusing opens the platform picker, and opacity 0 keeps the control itself
                    // invisible in the grid.
                    picker.Focus();
                    picker.Opacity = 0;
                    _curPicker = picker;
                    _showing = true;
                }
            });
        }

    }
}
