// The screen, the finger and the keyboard of the launcher: writes the page the app shows (titles,
// labels, buttons, entries, images by file name, list rows with their headers, charts by the texts they draw) with a number beside
// each thing a finger can tap, and the dialog in front when the Android stand-in shows one; then
// runs the user's steps (tap N, type N TEXT, pick N TEXT, swipe left/right [N], drag N M, back) as the platform
// delivers a touch, a key or a drag to the app.
using System;
using System.Collections.Generic;
using System.Linq;
using AppCommon.Effects;
using AppCommon.Views;
using Xamarin.Forms;

sealed class Screen
{
	/// <summary>Rows of a list written at most; the rest is counted.</summary>
	const int MaxRows = 40;

	readonly List<Action> _taps = new List<Action>();
	readonly List<Element> _numbered = new List<Element>();
	readonly List<CarouselLayout> _carousels = new List<CarouselLayout>();
	/// <summary>The carousels that take a finger's drag through their renderer (the home's cards, the かんたん home's).</summary>
	readonly List<ElnoRex.Views.InertiaCarouselLayout> _inertias = new List<ElnoRex.Views.InertiaCarouselLayout>();
	/// <summary>The list editors in front (a sheet's reorder list), whose rows a finger drags by their handle.</summary>
	readonly List<ListEditorView> _editors = new List<ListEditorView>();
	/// <summary>A navigation view's page area and the page on top of its stack, which covers the ones under it.</summary>
	readonly Dictionary<Element, View> _navTops = new Dictionary<Element, View>();
	/// <summary>Layouts whose children are touched each in its place (tab header strips).</summary>
	readonly Dictionary<Element, TouchEffect> _strips = new Dictionary<Element, TouchEffect>();

	/// <summary>The dialog in front (the newest shown), which takes every touch while it shows.</summary>
	static Android.App.AlertDialog Dialog =>
		Android.App.Dialog.Shown.Count > 0 ? Android.App.Dialog.Shown[Android.App.Dialog.Shown.Count - 1] as Android.App.AlertDialog : null;

	/// <summary>The page in front: the top modal page, else MainPage, down to a navigation or tabbed page's current page.</summary>
	static Page ShownPage()
	{
		var page = Xamarin.Forms.Application.Current?.MainPage;
		if (page == null) return null;
		var modals = page.Navigation.ModalStack;
		if (modals.Count > 0) page = modals[modals.Count - 1];
		while (true)
		{
			if (page is NavigationPage nav && nav.CurrentPage != null) page = nav.CurrentPage;
			else return page;
		}
	}

	/// <summary>Writes the page in front and the dialog over it; false when there is no page.</summary>
	public bool Write()
	{
		_taps.Clear();
		_numbered.Clear();
		_carousels.Clear();
		_inertias.Clear();
		_editors.Clear();
		_navTops.Clear();
		_strips.Clear();
		var page = ShownPage();
		if (page == null) return false;
		var dialog = Dialog;
		// While a dialog shows, only its items and buttons take a touch.
		Write(page, 0, dialog == null);
		if (dialog != null) WriteDialog(dialog);
		// An address the app sent to the browser, which a phone shows in front of the app.
		foreach (var url in Android.Content.Context.Browsed) Console.WriteLine("[browser] " + url);
		Android.Content.Context.Browsed.Clear();
		// A number the app handed to the dialler, which a phone shows in front of the app too.
		foreach (var number in Android.Content.Context.Dialled) Console.WriteLine("[dial] " + number);
		Android.Content.Context.Dialled.Clear();
		// A notice the app showed for a moment (ShowNotify) since the last page.
		foreach (var notice in Notices) Console.WriteLine("[notify] " + notice);
		Notices.Clear();
		return true;
	}

	/// <summary>The notices the app showed (a NotifyView's Message), kept until the page is written.</summary>
	static readonly List<string> Notices = new List<string>();

	/// <summary>Keeps each notice the app shows: its notice view is added under the application's pages, then given its message.</summary>
	public Screen()
	{
		Xamarin.Forms.Application.Current.DescendantAdded += (sender, e) =>
		{
			if (e.Element is AppCommon.Controls.NotifyView notice)
				notice.PropertyChanged += (s, p) => { if (p.PropertyName == nameof(notice.Message)) Notices.Add(notice.Message); };
		};
	}

	void WriteDialog(Android.App.AlertDialog dialog)
	{
		_taps.Clear();
		_numbered.Clear();
		Console.WriteLine("[dialog] " + dialog.Title);
		if (!string.IsNullOrEmpty(dialog.Message)) Console.WriteLine("  [message] " + dialog.Message);
		if (dialog.View is Android.Widget.TextView text) Console.WriteLine("  [message] " + text.Text);
		if (dialog.View is Xamarin.Forms.Platform.Android.IVisualElementRenderer renderer) Write(renderer.Element, 1, true);
		for (var i = 0; i < (dialog.Items?.Length ?? 0); i++)
		{
			var index = i;
			Console.WriteLine($"  [{Number(() => dialog.ClickItem(index), null)}] [item] {dialog.Items[i]}");
		}
		for (var i = 0; i < dialog.Buttons.Count; i++)
		{
			var index = i;
			Console.WriteLine($"  [{Number(() => dialog.ClickButton(index), null)}] [button] {dialog.Buttons[i]}");
		}
	}

	int Number(Action tap, Element element)
	{
		_taps.Add(tap);
		_numbered.Add(element);
		return _taps.Count;
	}

	/// <summary>Writes an element's title or text and then its children, one line each, indented.</summary>
	void Write(Element element, int depth, bool touchable)
	{
		// A disabled view takes no touch, nor do its children (as Android delivers none to them).
		if (element is VisualElement ve && (ve.InputTransparent || !ve.IsEnabled)) touchable = false;
		if (element is CarouselLayout carousel && touchable) _carousels.Add(carousel);
		if (element is ElnoRex.Views.InertiaCarouselLayout cards && touchable) _inertias.Add(cards);
		if (element is ListEditorView editor && touchable) _editors.Add(editor);
		var strip = touchable && IsTouchStrip(element, out var stripTouch) ? stripTouch : null;
		var tap = touchable && strip == null ? TapOf(element) : null;
		if (element.Parent != null && _strips.TryGetValue(element.Parent, out var parentTouch) && element is View part && part.IsEnabled)
		{
			var layout = (View)element.Parent;
			tap = Touch(parentTouch, layout, new Point(part.X + part.TranslationX + part.Width / 2, part.Y + part.TranslationY + part.Height / 2));
		}
		// A card of the cards' carousel, and what is on it, show only while it stands on the screen
		// (in whole units: a glide's sums leave one off the screen a hair inside); there it takes a touch.
		if (element.Parent?.Parent is ElnoRex.Views.InertiaCarouselLayout inertia && element is View card)
		{
			if (Math.Round(card.TranslationX) >= inertia.Width || Math.Round(card.TranslationX) + card.Width <= 0) return;
			if (touchable) tap = RendererTouch(inertia, new Point(card.TranslationX + card.Width / 2, card.Height / 2));
		}
		// A chart takes a finger's touch through its renderer (in its middle), as a phone delivers it.
		if (touchable && element is ChartView2 chart) tap = RendererTouch(chart, new Point(chart.Width / 2, chart.Height / 2));
		// A ± of a number box (a long-tap area) takes the finger's press and release through its renderer.
		if (touchable && element is AppCommon.Controls.LongTapView longTap && longTap.IsEnabled)
			tap = RendererTouch(longTap, new Point(longTap.Width / 2, longTap.Height / 2));
		if (strip != null) _strips[element] = strip;
		var text = Describe(element);
		if (tap != null) text = $"[{Number(tap, element)}] " + (text ?? "[tap]" + TapHint(element));
		if (text != null) Console.WriteLine(new string(' ', depth * 2) + text);
		var inner = text == null ? depth : depth + 1;
		if (element is Page p)
		{
			foreach (var item in p.ToolbarItems)
			{
				var toolbarItem = item;
				var number = touchable && item.IsEnabled ? $"[{Number(() => ((IMenuItemController)toolbarItem).Activate(), item)}] " : "";
				Console.WriteLine(new string(' ', inner * 2) + number + "[toolbar] " + item.Text);
			}
		}
		if (element is TabbedPage tabs)
		{
			// The tab bar: a header a page, the current page under it.
			foreach (var tabPage in tabs.Children)
			{
				var child = tabPage;
				var number = touchable ? $"[{Number(() => tabs.CurrentPage = child, child)}] " : "";
				Console.WriteLine(new string(' ', inner * 2) + number + "[tab] " + child.Title + (child == tabs.CurrentPage ? " (current)" : ""));
			}
			if (tabs.CurrentPage != null) Write(tabs.CurrentPage, inner, touchable);
			return;
		}
		if (element is ListView list)
		{
			WriteRows(list, inner, touchable);
			return;
		}
		if (element is CustomNavigationViewBase nav && nav.CurrentView?.Parent != null) _navTops[nav.CurrentView.Parent] = nav.CurrentView;
		foreach (var child in Front(element))
		{
			Write(child, inner, touchable);
		}
	}

	/// <summary>
	/// The children the user sees: the visible ones, but only the top page of a navigation view's
	/// stack, and of the app's root grid (a root page's stack, then its popups, menu and overlays
	/// over it) only the last, which covers the rest and takes the touches.
	/// </summary>
	IEnumerable<Element> Front(Element element)
	{
		var children = ((IElementController)element).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible).ToList();
		if (_navTops.TryGetValue(element, out var top)) return children.Where(c => c == top);
		// Of a strip, the children within its width (the others wait off the screen), in the order they stand.
		if (_strips.ContainsKey(element)) return children.OfType<View>().Where(c => c.Width > 0 && c.X + c.TranslationX + c.Width > 0 && c.X + c.TranslationX < ((View)element).Width).OrderBy(c => c.X + c.TranslationX);
		// A list editor's rows stand where their translation puts them, in the order the user sees.
		if (element == (element.Parent?.Parent?.Parent as ListEditorView)?.FindByName<Grid>("rootGrid")) return children.OrderBy(c => ((View)c).TranslationY);
		if (element is Grid grid && grid.Parent?.Parent is AppCommon.IViewHandler page && grid == ((Element)page).FindByName<Grid>("rootGrid")) return children.Skip(children.Count - 1);
		return children;
	}

	/// <summary>A list's header, its rows (under their group headers when grouped) and its footer.</summary>
	void WriteRows(ListView list, int depth, bool touchable)
	{
		var controller = (IListViewController)list;
		if (controller.HeaderElement != null) Write(controller.HeaderElement, depth, touchable);
		var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
		var written = 0;
		var total = 0;
		if (list.IsGroupingEnabled)
		{
			for (var g = 0; g < items.Count; g++)
			{
				var group = items.GetGroup(g);
				total += group.Count;
				if (written >= MaxRows) continue;
				if (group.HeaderContent != null) WriteCell(list, group.HeaderContent, -1, -1, "[group]", depth, false);
				for (var i = 0; i < group.Count && written < MaxRows; i++, written++)
				{
					WriteCell(list, group[i], g, i, "[row]", depth + 1, touchable);
				}
			}
		}
		else
		{
			total = items.Count;
			for (var i = 0; i < items.Count && written < MaxRows; i++, written++)
			{
				WriteCell(list, items[i], 0, i, "[row]", depth, touchable);
			}
		}
		if (total > written) Console.WriteLine(new string(' ', depth * 2) + $"({total - written} more rows)");
		if (controller.FooterElement != null) Write(controller.FooterElement, depth, touchable);
	}

	/// <summary>A cell: a number taps the row (as the list's adapter does with a click on it), then its content.</summary>
	void WriteCell(ListView list, Cell cell, int group, int row, string kind, int depth, bool touchable)
	{
		var line = kind;
		// A row whose content takes the tap itself (a tap gesture over the whole row) gets no number of its own.
		if (touchable && cell.IsEnabled && !(cell is ViewCell vc && vc.View != null && TapOf(vc.View) != null)) line = $"[{Number(() => list.NotifyRowTapped(group, row, cell), cell)}] " + line;
		if (cell is TextCell textCell) line += " " + textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " / " + textCell.Detail);
		Console.WriteLine(new string(' ', depth * 2) + line);
		if (cell is ViewCell viewCell && viewCell.View != null && viewCell.View.IsVisible) Write(viewCell.View, depth + 1, touchable);
	}

	/// <summary>What a finger's tap on the element does, as the platform's renderer or gesture handler delivers it; null when it takes no tap.</summary>
	static Action TapOf(Element element)
	{
		if (!(element is View view) || !view.IsEnabled) return null;
		switch (view)
		{
			case Button button:
				var bc = (IButtonController)button;
				return () => { bc.SendPressed(); bc.SendReleased(); bc.SendClicked(); };
			case Xamarin.Forms.ImageButton imageButton:
				var ic = (IButtonController)imageButton;
				return () => { ic.SendPressed(); ic.SendReleased(); ic.SendClicked(); };
			case Switch toggle:
				return () => toggle.IsToggled = !toggle.IsToggled;
			case CheckBox check:
				return () => check.IsChecked = !check.IsChecked;
			// A touch on a text field or a picker focuses it (a picker shows its items as a
			// dialog); the steps type and pick fill them.
			case Entry _:
			case Editor _:
			case Picker _:
			case DatePicker _:
			case TimePicker _:
				return () => view.Focus();
		}
		var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToArray();
		if (taps.Length > 0) return () => { foreach (var t in taps) t.SendTapped(view); };
		// A touch effect (the nav bar's buttons) gets the finger's press and its release, in the middle.
		var touch = view.Effects.OfType<TouchEffect>().FirstOrDefault();
		return touch == null ? null : Touch(touch, view, new Point(view.Width / 2, view.Height / 2));
	}

	static Action Touch(TouchEffect touch, View view, Point at) => () =>
	{
		touch.OnTouchAction(view, new TouchActionEventArgs(0, TouchActionType.Pressed, at));
		touch.OnTouchAction(view, new TouchActionEventArgs(0, TouchActionType.Released, at));
	};

	/// <summary>
	/// A finger's touch on a view whose renderer takes the raw touches (the theme cards' carousel,
	/// a ±, the list editor): down at the first place, a move to each next one, up at the last (in
	/// the view's units), delivered to the renderer registered for it as Android delivers them, in
	/// pixels, its view in its parent's; the rest of the gesture only when the view took the down.
	/// Null when no renderer is registered for the view.
	/// </summary>
	static Action RendererTouch(VisualElement view, params Point[] path) => RendererTouch(view, (IEnumerable<Point>)path);

	/// <summary>The same, along a path taken one place at a time as the finger goes (each place may look at what the last did).</summary>
	static Action RendererTouch(VisualElement view, IEnumerable<Point> path)
	{
		if (Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(view.GetType()) == null) return null;
		return () =>
		{
			var renderer = Xamarin.Forms.Platform.Android.RendererFactory.GetRenderer(view);
			Xamarin.Forms.Platform.Android.RendererFactory.GetRenderer((VisualElement)view.Parent).ViewGroup.AddView(renderer.View);
			renderer.Tracker.UpdateLayout();
			var density = renderer.View.Context.Resources.DisplayMetrics.Density;
			Android.Views.MotionEvent At(Android.Views.MotionEventActions action, Point at) =>
				new Android.Views.MotionEvent(action, new[] { (float)(at.X * density) }, new[] { (float)(at.Y * density) });
			var finger = path.GetEnumerator();
			finger.MoveNext();
			var last = finger.Current;
			if (!renderer.View.DispatchTouchEvent(At(Android.Views.MotionEventActions.Down, last))) return;
			while (finger.MoveNext()) renderer.View.DispatchTouchEvent(At(Android.Views.MotionEventActions.Move, last = finger.Current));
			renderer.View.DispatchTouchEvent(At(Android.Views.MotionEventActions.Up, last));
		};
	}

	/// <summary>
	/// A layout with a touch effect over several children side by side (a strip of tab headers):
	/// each child is a place to touch, in its middle, where it is laid out now.
	/// </summary>
	static bool IsTouchStrip(Element element, out TouchEffect touch)
	{
		touch = (element as Layout)?.Effects.OfType<TouchEffect>().FirstOrDefault();
		return touch != null && ((IElementController)element).LogicalChildren.OfType<View>().Count(c => c.IsVisible && c.Width > 0) > 1;
	}

	/// <summary>For a tap area that shows no text: the parameter its tap sends, if it is a word.</summary>
	static string TapHint(Element element)
	{
		var parameter = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => t.CommandParameter).OfType<string>().FirstOrDefault();
		return parameter == null ? "" : $" ({parameter})";
	}

	/// <summary>An HTML page's title, or with no title its text (the tags left out).</summary>
	static string HtmlTitleOrText(string html)
	{
		var title = System.Text.RegularExpressions.Regex.Match(html, "<title>(.*?)</title>", System.Text.RegularExpressions.RegexOptions.Singleline);
		if (title.Success) return title.Groups[1].Value;
		var text = System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", " ");
		return System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(text), "\\s+", " ").Trim();
	}

	static string Describe(Element element)
	{
		switch (element)
		{
			case ChartView2 chart: return ChartScreen.Describe(chart);
			case Page page: return $"[{page.GetType().Name}] {page.Title}".TrimEnd();
			case Label label: return string.IsNullOrEmpty(label.Text) && label.FormattedText == null ? null : "[label] " + (label.Text ?? label.FormattedText.ToString());
			// A button with only an image is written with the image's file name, as an image is.
			case Button button: return "[button] " + (string.IsNullOrEmpty(button.Text) && button.ImageSource is FileImageSource face ? face.File : button.Text) + (button.IsEnabled ? "" : " (disabled)");
			// A field shows its text (a password's as dots), or while empty its placeholder.
			case Entry entry: return "[entry] " + (string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.IsPassword ? new string('•', entry.Text.Length) : entry.Text);
			case Editor editor: return "[editor] " + (string.IsNullOrEmpty(editor.Text) ? $"({editor.Placeholder})" : editor.Text);
			case Picker picker: return $"[picker] {picker.Title}: {picker.SelectedItem ?? (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} ({string.Join(" | ", picker.Items)})";
			case Switch toggle: return "[switch] " + (toggle.IsToggled ? "on" : "off");
			case CheckBox check: return "[checkbox] " + (check.IsChecked ? "on" : "off");
			case DatePicker date: return $"[date] {date.Date:yyyy-MM-dd}";
			case TimePicker time: return $"[time] {time.Time:hh\\:mm}";
			case Image image when image.Source is FileImageSource file: return "[image] " + file.File;
			// A web view: the address it loaded, or the title of the HTML it holds (with no title, its text).
			case WebView web when web.Source is UrlWebViewSource url: return "[web] " + url.Url;
			case WebView web when web.Source is HtmlWebViewSource html: return "[web] " + HtmlTitleOrText(html.Html ?? "");
			case Xamarin.Forms.ImageButton imageButton when imageButton.Source is FileImageSource file: return "[image button] " + file.File;
			default: return null;
		}
	}

	/// <summary>Runs one step; false with a message when the step cannot be done (and nothing happened).</summary>
	public bool Run(string step, out string error)
	{
		error = null;
		var parts = step.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) { error = "an empty step"; return false; }
		switch (parts[0])
		{
			case "back":
				Android.App.Instrumentation.SendBackKey();
				return true;
			case "swipe" when parts.Length >= 2 && (parts[1] == "left" || parts[1] == "right"):
				return Swipe(parts[1] == "left" ? -1 : 1, parts.Length == 3 ? parts[2] : null, out error);
			case "drag" when parts.Length == 3:
				return Drag(parts[1], parts[2], out error);
			case "tap" when parts.Length == 2:
				if (!TryNumber(parts[1], out var n, out error)) return false;
				_taps[n]();
				return true;
			case "type" when parts.Length >= 2:
			case "pick" when parts.Length >= 2:
				if (!TryNumber(parts[1], out n, out error)) return false;
				var text = parts.Length == 3 ? parts[2] : "";
				return parts[0] == "type" ? Type(_numbered[n], text, out error) : Pick(_numbered[n], text, out error);
			default:
				error = "steps are: tap N, type N TEXT, pick N TEXT, swipe left, swipe right, swipe left N, swipe right N, drag N M, back, quit";
				return false;
		}
	}

	bool TryNumber(string s, out int index, out string error)
	{
		error = null;
		if (int.TryParse(s, out index) && index >= 1 && index <= _taps.Count)
		{
			index--;
			return true;
		}
		error = $"no number {s} on the screen (1 to {_taps.Count})";
		return false;
	}

	/// <summary>
	/// The keyboard: the field is focused, the text goes in, and the return key takes the focus
	/// away and completes an entry (an editor completes when it loses the focus); a date or time
	/// field takes its value as its dialog would set it.
	/// </summary>
	static bool Type(Element element, string text, out string error)
	{
		error = null;
		switch (element)
		{
			case Entry entry:
				entry.Focus();
				entry.Text = text;
				entry.Unfocus();
				((IEntryController)entry).SendCompleted();
				return true;
			case Editor editor:
				editor.Focus();
				editor.Text = text;
				editor.Unfocus();
				((IEditorController)editor).SendCompleted();
				return true;
			case DatePicker date when DateTime.TryParse(text, out var day):
				date.Date = day.Date;
				return true;
			case TimePicker time when TimeSpan.TryParse(text, out var t):
				time.Time = t;
				return true;
		}
		error = element is DatePicker || element is TimePicker ? $"{text} is no date or time" : "that is no entry";
		return false;
	}

	/// <summary>A picker's item chosen by its text.</summary>
	static bool Pick(Element element, string text, out string error)
	{
		error = null;
		if (element is Picker picker)
		{
			var index = picker.Items.IndexOf(text);
			if (index >= 0)
			{
				picker.SelectedIndex = index;
				return true;
			}
			error = $"the picker has no item {text}";
			return false;
		}
		error = "that is no picker";
		return false;
	}

	/// <summary>
	/// A finger's drag across the carousel in front, as its renderer delivers it: the swipe starts,
	/// pans half the width and ends with a quick release (direction -1 to the left, 1 to the right).
	/// With no such carousel, or with the number of a card, the cards' carousel (the only one, or that card's) is dragged.
	/// </summary>
	bool Swipe(int direction, string card, out string error)
	{
		error = null;
		var carousel = card == null ? _carousels.LastOrDefault(c => c.PanEnable) : null;
		if (carousel == null)
		{
			var n = -1;
			if (card != null && !TryNumber(card, out n, out error)) return false;
			var cards = card != null ? _numbered[n]?.Parent?.Parent as ElnoRex.Views.InertiaCarouselLayout : _inertias.Count == 1 ? _inertias[0] : null;
			if (cards != null)
			{
				RendererTouch(cards, CardsDrag(cards, direction))();
				return true;
			}
			error = card != null ? $"{card} is no carousel's card" : _inertias.Count > 1 ? "several carousels swipe: swipe left N or right N names one by the number of a card" : "nothing on the screen swipes";
			return false;
		}
		var ratio = 0.5 * direction;
		carousel.Swiping = true;
		carousel.Pan(ratio);
		carousel.Swiping = false;
		carousel.EndPan(ratio, direction);
		return true;
	}

	/// <summary>
	/// A finger's drag of the cards: pressed in the carousel's middle, moved along (direction -1 to
	/// the left) until the card beside the middle one covers the middle (at most the carousel's width),
	/// held there, and lifted: the carousel settles on that card, with no fling.
	/// </summary>
	static IEnumerable<Point> CardsDrag(ElnoRex.Views.InertiaCarouselLayout carousel, int direction)
	{
		var middle = new Point(carousel.Width / 2, carousel.Height / 2);
		var cards = ((Layout<View>)carousel.Content).Children;
		View Middle() => cards.FirstOrDefault(c => c.TranslationX <= middle.X && middle.X <= c.TranslationX + c.Width);
		var start = Middle();
		var at = middle;
		yield return at;
		do
		{
			at = new Point(at.X + direction * 4, at.Y);
			yield return at;
		} while ((Middle() ?? start) == start && Math.Abs(at.X - middle.X) < carousel.Width);
		for (var i = 0; i < 6; i++) yield return at;
	}

	/// <summary>
	/// A finger's drag in the list editor in front, through its renderer: pressed on the reorder
	/// handle of row N (rows counted from 1 as they stand), moved to row M's place, released.
	/// </summary>
	bool Drag(string from, string to, out string error)
	{
		error = null;
		var editor = _editors.LastOrDefault();
		if (editor == null)
		{
			error = "nothing on the screen drags";
			return false;
		}
		var count = ((ListEditorVM)editor.BindingContext).StartItems.Length;
		if (!int.TryParse(from, out var n) || !int.TryParse(to, out var m) || n < 1 || m < 1 || n > count || m > count)
		{
			error = $"the list has rows 1 to {count}";
			return false;
		}
		var handle = editor.Width - editor.ReOrderAreaWidth / 2;
		RendererTouch(editor, new Point(handle, (n - 0.5) * editor.RowHeight), new Point(handle, (m - 0.5) * editor.RowHeight))();
		return true;
	}
}
