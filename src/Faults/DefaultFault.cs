/*
 * Application exception raised with an empty message and no further data.
 */
namespace Faults
{
	public class DefaultFault : Exceptions.AppException
	{
		public DefaultFault() : base(string.Empty)
		{
		}
	}
}
