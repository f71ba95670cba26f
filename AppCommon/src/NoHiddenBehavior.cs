/*
 * Behaviors for entries and list views. RegexBehavior undoes edits whose text fails the pattern.
 * NoHiddenBehavior, on iOS only, slides RootView up on focus when the entry would sit under an
 * assumed keyboard, and back on unfocus. The DoneEntry variant leaves room for the done bar. The
 * list behavior clears each selection as it happens.
 */
using Xamarin.Forms;
using AppCommon.Effects;

namespace AppCommon
{
	public class RegexBehavior : Behavior<Entry>
	{
		System.Text.RegularExpressions.Regex _reg;

		public string RegexPattern
		{
			set { _reg = new System.Text.RegularExpressions.Regex(value); }
			get { return _reg?.ToString(); }
		}

		protected override void OnAttachedTo(Entry c)
		{
			c.TextChanged += TextChanged;
		}

		protected override void OnDetachingFrom(Entry c)
		{
			c.TextChanged -= TextChanged;
		}

		/// <summary>
		/// Empty text is always allowed. A failing edit reverts to the old text if that matched,
		/// else it clears. With no pattern set, any non-empty text is cleared.
		/// </summary>
		internal void TextChanged(object sender, TextChangedEventArgs e)
		{
			// nullは何もしない
			if (string.IsNullOrEmpty(e.NewTextValue))
				return;

			if (_reg?.IsMatch(e.NewTextValue??string.Empty) == true)
				return;

			if (_reg?.IsMatch(e.OldTextValue ?? string.Empty) == true)
				((Entry)sender).Text = e.OldTextValue;
			else
				((Entry)sender).Text = string.Empty;
		}
	}

	public class NoHiddenBehavior : Behavior<Entry>
	{
		public View RootView { get; set; }
		public double Margin { get; set; }
		public uint AnimateDuration { get; set; }
		public double KeyboardHeight { get; set; }

		public NoHiddenBehavior()
		{
			Margin = 10;
			AnimateDuration = 200;
			KeyboardHeight = 216;
		}

		protected override void OnAttachedTo(Entry entry)
		{
			entry.Focused += (sender, e) => {
				if (Device.OS == TargetPlatform.iOS)
				{
					var y = RelatedY(RootView, entry);
					// Space left below the entry. For example, a height of 800, y of 600, entry
					// height 40, margin 10 and keyboard 216 gives -66, so the view moves up 66.
					var delta = RootView.Height - y - entry.Height - Margin - KeyboardHeight;
					if (delta < 0)
						RootView.TranslateTo(0, delta, AnimateDuration);
				}
			};
			entry.Unfocused += (sender, e) => {
				if (Device.OS == TargetPlatform.iOS)
				{
					RootView.TranslateTo(0, 0, AnimateDuration);
				}
			};
		}

		protected override void OnDetachingFrom(Entry entry)
		{
		}

		/// <summary>
		/// 指定した親からの相対的なY座標を返す。
		/// </summary>
		private double RelatedY(View prmParent, View button)
		{
			var result = button.Y;
			// RootView must be an ancestor and each step a VisualElement; otherwise the walk
			// reaches null and throws.
			for (VisualElement wrapParent = (VisualElement)button.Parent; wrapParent != prmParent; wrapParent = (VisualElement)wrapParent.Parent)
			{
				result += wrapParent.Y;
			}
			return result;
		}
	}

	public class NoHiddenBehaviorDoneEntry : NoHiddenBehavior
	{
		public NoHiddenBehaviorDoneEntry()
		{
			// Adds the done bar's height so the entry also clears the bar above the keyboard.
			KeyboardHeight += DoneEntryEffect.DoneViewHeight;
		}
	}

	public class NotSelectableListViewBehavior : Behavior<ListView>
	{
		protected override void OnAttachedTo(ListView bindable)
		{
			base.OnAttachedTo(bindable);
			bindable.ItemSelected += Bindable_ItemSelected;
		}

		protected override void OnDetachingFrom(ListView bindable)
		{
			base.OnDetachingFrom(bindable);
			bindable.ItemSelected -= Bindable_ItemSelected;
		}
		/// <summary>
		/// Clearing the selection stops items from staying highlighted. The null reselection this
		/// fires leaves it null.
		/// </summary>
		private void Bindable_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
