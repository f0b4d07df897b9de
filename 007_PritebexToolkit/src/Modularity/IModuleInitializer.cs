namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Provides the facility to initialize a specified module.</summary>
	public interface IModuleInitializer
	{
		/// <summary>Initializes a specified module with its credit.</summary>
		/// <param name="credit">The module credit that describes information for module initializing.</param>
		void Initialize(IModuleCredit credit);
	}
}
