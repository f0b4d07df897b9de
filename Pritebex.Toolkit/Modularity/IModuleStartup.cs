namespace Pritebex.Toolkit.Modularity
{
	/// <summary>
	/// Types that implement this interface tell the system if they should be loaded at startup or not
	/// </summary>
	public interface IModuleStartup
	{
		/// <summary>
		/// If true then the implementing assembly will be loaded at startup
		/// </summary>
		bool Value { get; }
	}
}
