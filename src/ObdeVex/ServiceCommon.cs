/*
 * Names custom service control codes; Windows reserves codes below 128 for itself.
 */
namespace ObdeVex
{
	public class ServiceCommon
	{
		public enum CustomCommands
		{
			RevalidateLicence = 128,
			StopListening = 129,
			StartListening =130
		}
	}
}
