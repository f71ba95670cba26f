// Stand-in for the parts of FFImageLoading whose namespaces the project imports without using a
// member of them (FFImageLoading.Forms.Args, FFImageLoading.Svg.Forms); the library is not served here.
using System;

namespace FFImageLoading.Forms.Args
{
	/// <summary>Raised when an image finished loading (no caller subscribes yet).</summary>
	public class SuccessEventArgs : EventArgs
	{
	}
}

namespace FFImageLoading.Svg.Forms
{
	/// <summary>A CachedImage that shows SVG files (no caller creates one yet).</summary>
	public class SvgCachedImage : FFImageLoading.Forms.CachedImage
	{
	}
}
