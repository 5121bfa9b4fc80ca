// Stands in for the IGAWorks plug-in (session tracking and Adbrix): each call is recorded and logged.
namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static void InitPlugin() { SdkRecord.Add("IgaworksUnityPluginAOS.InitPlugin"); }

		public class Common
		{
			public static void startSession() { SdkRecord.Add("IgaworksUnityPluginAOS.Common.startSession"); }
			public static void endSession() { SdkRecord.Add("IgaworksUnityPluginAOS.Common.endSession"); }
		}

		public class Adbrix
		{
			public enum Currency
			{
				JP_JPY
			}

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, Currency currency, string category)
			{
				SdkRecord.Add("Adbrix.purchase " + string.Join(" ", orderId, productId, productName, price, quantity, currency, category));
			}
		}
	}
}
