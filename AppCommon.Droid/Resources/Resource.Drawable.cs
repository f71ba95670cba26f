#pragma warning disable 1591

namespace AppCommon.Droid
{
	/// <summary>
	/// Ids of the library's drawables (Resources/drawable), which the code names.
	/// </summary>
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int shadow = 0x7f080001;
		}
	}
}
#pragma warning restore 1591
