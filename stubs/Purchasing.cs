// Stand-in for Unity IAP (UnityEngine.Purchasing; a billing service, not rebuilt): Initialize answers
// OnInitialized with the added products and a price each; InitiatePurchase answers unpaid
// (OnPurchaseFailed, PaymentDeclined) unless a test's own call UnityPurchasing.MarkPaidForTest marked
// the product paid, then the store issues a receipt and calls ProcessPurchase; Apple
// RestoreTransactions replays the paid products, then answers true. CrossPlatformValidator accepts
// only receipts this store issued for a paid purchase.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }

		internal ProductMetadata(string price) { localizedPriceString = price; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, string price)
		{
			this.definition = definition;
			this.metadata = new ProductMetadata(price);
			this.availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> list;

		internal ProductCollection(List<Product> list) { this.list = list; }

		/// <summary>The product with that id, or null when unknown.</summary>
		public Product WithID(string id)
		{
			foreach (Product p in list) {
				if (p.definition.id == id) return p;
			}
			return null;
		}

		internal List<Product> all { get { return list; } }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	/// <summary>The store itself: products, paid marks and the receipts it issued.</summary>
	public static class UnityPurchasing
	{
		class IssuedReceipt
		{
			public string productId;
			public string transactionId;
			public DateTime purchaseDate;
		}

		static readonly HashSet<string> paidProducts = new HashSet<string>();
		static readonly Dictionary<string, IssuedReceipt> issuedReceipts = new Dictionary<string, IssuedReceipt>();

		/// <summary>
		/// This stub calls OnInitialized synchronously and never calls OnInitializeFailed, whereas
		/// Unity IAP initialises asynchronously and reports a failure when the store is
		/// unavailable.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> list = new List<Product>();
			foreach (ProductDefinition d in builder.products) {
				list.Add(new Product(d, PriceFor(d.id)));
			}
			Debug.Log("[IAP] initialised with " + list.Count + " products");
			StoreController controller = new StoreController(listener, new ProductCollection(list));
			listener.OnInitialized(controller, new ExtensionProvider(controller));
		}

		/// <summary>Test hook: the store takes the product as paid from now on.</summary>
		public static void MarkPaidForTest(string productId)
		{
			paidProducts.Add(productId);
		}

		internal static bool IsPaid(string productId)
		{
			return paidProducts.Contains(productId);
		}

		/// <summary>Issues a fresh receipt for a paid product and records it.</summary>
		internal static string IssueReceipt(string productId)
		{
			string transactionId = Guid.NewGuid().ToString();
			string receipt = "{\"Store\":\"StandIn\",\"ProductID\":\"" + productId + "\",\"TransactionID\":\"" + transactionId + "\"}";
			IssuedReceipt r = new IssuedReceipt();
			r.productId = productId;
			r.transactionId = transactionId;
			r.purchaseDate = DateTime.UtcNow;
			issuedReceipts[receipt] = r;
			return receipt;
		}

		/// <summary>Null unless the store issued this exact receipt for a paid purchase.</summary>
		internal static IPurchaseReceipt FindIssuedReceipt(string receipt)
		{
			IssuedReceipt r;
			if (receipt == null || !issuedReceipts.TryGetValue(receipt, out r)) return null;
			return new PurchaseReceipt(r.productId, r.transactionId, r.purchaseDate);
		}

		/// <summary>
		/// Prices come from the id's trailing digits, unlike Unity IAP, which reads localized
		/// prices from the store. For example, "coins24" ends in 24 and gets $4.99, and an id with
		/// no trailing digits gets $0.99.
		/// </summary>
		static string PriceFor(string id)
		{
			int i = id.Length;
			while (i > 0 && char.IsDigit(id[i - 1])) i--;
			switch (id.Substring(i)) {
				case "24": return "$4.99";
				case "6": return "$1.99";
				case "12": return "$2.99";
				case "30": return "$5.99";
				default: return "$0.99";
			}
		}

		internal static void Reset()
		{
			paidProducts.Clear();
			issuedReceipts.Clear();
		}

		class StoreController : IStoreController
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				if (product == null || products.WithID(product.definition.id) != product) {
					Debug.Log("[IAP] InitiatePurchase: unknown product");
					return;
				}
				// Without a test mark the purchase fails at once as PaymentDeclined, whereas Unity
				// IAP opens the platform's payment dialog.
				if (!IsPaid(product.definition.id)) {
					Debug.Log("[IAP] purchase not paid: " + product.definition.id);
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Deliver(product);
			}

			/// <summary>Replays every paid product with a fresh receipt.</summary>
			public void Restore(Action<bool> callback)
			{
				foreach (Product p in products.all) {
					if (IsPaid(p.definition.id)) Deliver(p);
				}
				Debug.Log("[IAP] restore finished");
				callback?.Invoke(true);
			}

			void Deliver(Product product)
			{
				product.receipt = IssueReceipt(product.definition.id);
				Debug.Log("[IAP] paid, receipt issued: " + product.definition.id);
				PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
				// The result is only logged here; in Unity IAP a Pending result keeps the purchase
				// pending until ConfirmPendingPurchase is called.
				Debug.Log("[IAP] ProcessPurchase answered " + result);
			}
		}

		class ExtensionProvider : IExtensionProvider, IAppleExtensions
		{
			readonly StoreController controller;

			public ExtensionProvider(StoreController controller) { this.controller = controller; }

			public T GetExtension<T>() where T : IStoreExtension
			{
				if (this is T) return (T)(object)this;
				return default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("[IAP] RestoreTransactions");
				controller.Restore(callback);
			}
		}

		class PurchaseReceipt : IPurchaseReceipt
		{
			public string productID { get; private set; }
			public string transactionID { get; private set; }
			public DateTime purchaseDate { get; private set; }

			public PurchaseReceipt(string productId, string transactionId, DateTime date)
			{
				productID = productId;
				transactionID = transactionId;
				purchaseDate = date;
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		string transactionID { get; }
		DateTime purchaseDate { get; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public class CrossPlatformValidator
	{
		/// <summary>
		/// The keys and bundle id are ignored here, whereas the library uses them to check the
		/// receipt's signature and app id.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		/// <summary>Accepts only a receipt the store issued for a paid purchase; throws otherwise.</summary>
		public IPurchaseReceipt[] Validate(string receipt)
		{
			IPurchaseReceipt r = UnityPurchasing.FindIssuedReceipt(receipt);
			if (r == null) throw new IAPSecurityException("receipt not issued by the store for a paid purchase");
			return new IPurchaseReceipt[] { r };
		}
	}

	// The tangles hold NO key: the stand-in store needs none, so Data() is empty.
	public static class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	public static class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
