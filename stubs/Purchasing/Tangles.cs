// Stand-in for the receipt-key classes that Unity IAP generates into a project (AppleTangle, GooglePlayTangle): only what the
// game calls. The stand-in store signs with its own key, so these hold placeholder bytes.
namespace UnityEngine.Purchasing.Security
{
	public class AppleTangle
	{
		private static readonly byte[] data = { 0x41, 0x50, 0x50, 0x4c };

		public static byte[] Data()
		{
			return data;
		}
	}

	public class GooglePlayTangle
	{
		private static readonly byte[] data = { 0x47, 0x4f, 0x4f, 0x47 };

		public static byte[] Data()
		{
			return data;
		}
	}
}
