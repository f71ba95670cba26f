#pragma warning disable 1591

namespace AppCommon.Droid {
	
	
	/// <summary>
	/// Gets provides access to resources embedded in the project
	/// </summary>
	public partial class Resource {

        /// <summary>
		/// This class holds information about android Styleables.
		/// </summary>
		public partial class Styleable {
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
