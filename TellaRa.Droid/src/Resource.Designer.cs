#pragma warning disable 1591

namespace TellaRa.Droid {
	
	
	/// <summary>
	///  Fake class to allow for IntelliSense support
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "17.6.0")]
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
	}
}
#pragma warning restore 1591
