// Stand-in for Unity IAP's UnityEngine.Purchasing.Security receipt check: only what the game calls. The check stays in force:
// the validator accepts only a receipt that the stand-in store issued for a paid purchase (signed with a key made anew for
// each process, which the store and the validator share) and throws IAPSecurityException for any other.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }

		internal GooglePlayReceipt(string productID, DateTime purchaseDate, string transactionID)
		{
			this.productID = productID;
			this.purchaseDate = purchaseDate;
			this.transactionID = transactionID;
		}
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			return new IPurchaseReceipt[] { StandInReceipts.Check(unityIAPReceipt) };
		}
	}

	// Receipts of the stand-in store, in the shape Purchaser reads: {"Store", "TransactionID", "Payload"}, the payload holding
	// the purchase's "json" and its "signature".
	internal static class StandInReceipts
	{
		private static readonly byte[] key = RandomNumberGenerator.GetBytes(32);

		private static string Sign(string json)
		{
			return Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(json)));
		}

		public static string Issue(string productId, AppStore store)
		{
			string transactionId = Guid.NewGuid().ToString("N");
			string json = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "orderId", transactionId },
				{ "productId", productId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			});
			string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", Sign(json) } });
			return JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "Store", store.ToString() },
				{ "TransactionID", transactionId },
				{ "Payload", payload },
			});
		}

		public static IPurchaseReceipt Check(string receipt)
		{
			try
			{
				Dictionary<string, object> wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
				Dictionary<string, object> payload = (Dictionary<string, object>)MiniJson.JsonDecode((string)wrapper["Payload"]);
				string json = (string)payload["json"];
				byte[] signature = Convert.FromBase64String((string)payload["signature"]);
				if (!CryptographicOperations.FixedTimeEquals(signature, Convert.FromBase64String(Sign(json))))
				{
					throw new IAPSecurityException("The receipt's signature is not the stand-in store's.");
				}
				Dictionary<string, object> purchase = (Dictionary<string, object>)MiniJson.JsonDecode(json);
				DateTime purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long)(double)purchase["purchaseTime"]).UtcDateTime;
				return new GooglePlayReceipt((string)purchase["productId"], purchaseDate, (string)purchase["orderId"]);
			}
			catch (IAPSecurityException)
			{
				throw;
			}
			catch (Exception exception)
			{
				throw new IAPSecurityException("The receipt is not one the stand-in store issued: " + exception.Message);
			}
		}
	}
}
