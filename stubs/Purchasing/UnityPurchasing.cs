// Stand-in for Unity IAP's UnityEngine.Purchasing: only what the game calls. A plain billing stand-in: it initialises with the
// products the game adds and answers every purchase unpaid (the listener's OnPurchaseFailed, PaymentDeclined), unless a test
// has called StandardPurchasingModule.AnswerPaidForTest(true). Everything answers synchronously.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
	}

	public enum AppStore
	{
		GooglePlay,
		AmazonAppStore,
	}

	// The stand-in store never fails to initialise.
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		internal static bool answerPaid;

		public AppStore appStore
		{
			get { return AppStore.GooglePlay; }
		}

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}

		// Stand-in only: for a test's own call. true makes purchases succeed (ProcessPurchase with a receipt the stand-in store
		// issued); false (the default) makes them fail as unpaid.
		public static void AnswerPaidForTest(bool paid)
		{
			answerPaid = paid;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
			storeSpecificId = id;
		}
	}

	// The stand-in store has no price list: prices are 0 USD.
	public class ProductMetadata
	{
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }

		internal ProductMetadata()
		{
			localizedPrice = 0m;
			isoCurrencyCode = "USD";
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private readonly Product[] all;

		internal ProductCollection(IEnumerable<Product> products)
		{
			all = products.ToArray();
		}

		public Product WithID(string id)
		{
			return all.FirstOrDefault(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder.definitions.Select(definition => new Product(definition)));
			listener.OnInitialized(store, store);
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StandInStore(IStoreListener listener, IEnumerable<Product> products)
		{
			this.listener = listener;
			this.products = new ProductCollection(products);
		}

		public void InitiatePurchase(Product product)
		{
			if (!StandardPurchasingModule.answerPaid)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = Security.StandInReceipts.Issue(product.definition.id, StandardPurchasingModule.Instance().appStore);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>()
		{
			return this is T extension ? extension : default(T);
		}

		// Nothing was bought earlier from the stand-in store, so there is nothing to restore.
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
