namespace GooglePlayGames
{
	public class PluginVersion
	{
		/// <summary>
		/// The version int.
		/// </summary>
		public const int VersionInt =  2304;
		
		
		/// <summary>
		/// The version string.
		/// </summary>
		public const string VersionString = "0.9.00";
		
		/// <summary>
		/// A version code, not the version name; compare it as an integer.
		/// </summary>
		public const long MinGmsCoreVersionCode = 4234030;
	}
}
