// Stands in for the SocialConnector plug-in (the phone's share sheet): each share is recorded and logged.
namespace SocialConnector
{
	public class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			SdkRecord.Add("SocialConnector.Share " + string.Join(" ", text, url, textureUrl));
		}
	}
}
