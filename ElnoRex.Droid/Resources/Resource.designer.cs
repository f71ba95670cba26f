#pragma warning disable 1591

namespace ElnoRex.Droid
{
	/// <summary>
	/// Ids of the app's Android resources (Resources/), which the code names.
	/// </summary>
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int icon = 0x7f080001;
		}

		public partial class Layout
		{
			public const int Tabbar = 0x7f0b0001;
			public const int Toolbar = 0x7f0b0002;
		}

		public partial class Style
		{
			public const int Theme_Splash = 0x7f100001;
		}
	}
}
#pragma warning restore 1591
