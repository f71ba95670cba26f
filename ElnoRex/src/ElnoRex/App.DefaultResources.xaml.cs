/*
 * Lazily builds this app's default resource dictionary once and exposes it to the base app through
 * the DefaultResources override. Shared resources are added first; then this app's icons, font
 * size, colours, converter and styles are added or overwrite entries, and the styles read entries
 * already in the same dictionary.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using AppCommon;
using AppCommon.Controls;
namespace ElnoRex
{
    public partial class App : AppCommon.AppBase
    {
		/// <summary>
		/// Static and Lazy, so the dictionary is built on first access and shared by every App
		/// instance.
		/// </summary>
		static readonly Lazy<ResourceDictionary> defaultResources = new Lazy<ResourceDictionary>(() => {
			var resources = new ResourceDictionary();
			AppCommon.AppBase.AddSharedResources(resources);

			// OnPlatform takes iOS, Android and Windows Phone values in that order, so each
			// platform gets its own key; the icons are 100, 310 and 500 square.
			resources[Device.OnPlatform("square_small.png", "square_small", "Assets/square_small.png")] = AppCommon.IconMaker.CreateRoundPrimaryBGIcon(100,100);
			resources[Device.OnPlatform("square_medium.png", "square_medium", "Assets/square_medium.png")] = AppCommon.IconMaker.CreateRoundPrimaryBGIcon(310,310);
			resources[Device.OnPlatform("square_large.png", "square_large", "Assets/square_large.png")] = AppCommon.IconMaker.CreateRoundPrimaryBGIcon(500,500);

			// Three above the platform's small label size, e.g. 14 becomes 17.
			resources["LFont"] = Device.GetNamedSize(NamedSize.Small, typeof(Label)) + 3;

			resources["ContentMainColor"] = Color.FromHex("A6A2BD");
			resources["ContentMainColorDark"] = Color.FromHex("555287");

			resources["BtnBgSubColor"] = Color.FromHex("14D2B5");
			resources["BtnTextSubColor"] = Color.FromHex("14D2B5");

			resources["EntryBgContentColor"] = Color.FromHex("F0F0F0");
			resources["EntryBgColor"] = Color.FromHex("292D56");
			resources["EntryTempBgColor"] = Color.FromHex("9697AB");
			resources["EntryTextColor"] = Color.Black;
			resources["PkBgContentColor"] = Color.FromHex("F0F0F0");
			resources["PkBgColor"] = Color.FromHex("A6A2BD");
			resources["PkTempBgColor"] = Color.FromHex("292D56");
			resources["PkTextColor"] = Color.Black;

			resources["OpaqueConv"] = new AppCommon.Converters.TrueFalseOpaqueConv();

			resources["CrossPlatDevice"] = Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop ? true : false;

			// HFont is not set here, so it must already be in the dictionary as a double or the
			// cast fails while building.
			resources["TitleLabelStyle"] = new Style(typeof(Label))
			{
				Setters = {
					new Setter { Property = Label.FontSizeProperty, Value = (double)resources["HFont"] },
					new Setter { Property = Label.TextColorProperty, Value = (Color)resources["ContentMainColorDark"] },
					new Setter { Property = View.MarginProperty, Value = Device.OnPlatform(new Thickness (15), new Thickness(15), new Thickness(2)) },
				}
			};

			resources["TitleSwitchStyle"] = new Style(typeof(Switch))
			{
				Setters = {
					new Setter { Property = View.MarginProperty, Value = Device.OnPlatform(new Thickness (15), new Thickness(15), new Thickness(2)) },
				}
			};

			return resources;
		});

		protected override Lazy<ResourceDictionary> DefaultResources {
			get { return defaultResources; }
		}
	}
}
