namespace DA.Common
{
	using System.Text.RegularExpressions;

	/// <summary>
	/// T supplies the pattern. IsValid creates a new T on every call to read it.
	/// </summary>
	public abstract class RegexHelpers<T> where T : RegexHelpers<T>, new()
	{
		protected abstract string InternalRegexPattern { get; }

		public static bool IsValid(string value)
		{
			// Regex.IsMatch throws ArgumentNullException when value is null.
			return Regex.IsMatch(value, new T().InternalRegexPattern);
		}
	}
}
