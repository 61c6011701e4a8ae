using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine;
using System.Collections.Generic;
using Kochava;
using System.Runtime.InteropServices;

/// <summary>
/// The store controller and the product-to-view map are static, so all instances share them.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController; // 구매 시스템의 전체 제어.
    private static IExtensionProvider m_StoreExtensionProvider; // iOS 및 기타 플랫폼 별 장치에 대한 제어.
    private static Dictionary<string, GemItemView> dictionary = new Dictionary<string, GemItemView>();

    // 상품 ID에 대한 정의
    public static string kProductIDCoins55 = "homecraft.gems.55";
    public static string kProductIDCoins150 = "homecraft.gems.150";
    public static string kProductIDCoins325 = "homecraft.gems.325";
    public static string kProductIDCoins685 = "homecraft.gems.685";
    public static string kProductIDCoins1575 = "homecraft.gems.1575";
    public static string kProductIDCoins3285 = "homecraft.gems.3285";
    public static string kProductIDPack01 = "homecraft.pack.01";

    [DllImport("__Internal")]
    private static extern string _getReceipt();

    private bool ifFirst = true;

    void Start()
    {
        // The static controller outlives this object, so later instances skip initializing again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // 이미 초기화가 완료되었다면 되돌아갑니다.
        if (IsInitialized())
        {
            return;
        }

        // 대표적인 기본 Unity 제공 표준 비즈니스 모듈 구매를 초기화
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // 소모품
        builder.AddProduct(kProductIDCoins55, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins150, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins325, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins685, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins1575, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins3285, ProductType.Consumable);
        // 패키지
        builder.AddProduct(kProductIDPack01, ProductType.Consumable);

        // IAP가 getProductDetails()(를) 호출하면 비동기식 사용자 지리에 반응하는 적절한 가격을 검색.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both must be set; OnInitialized assigns them together.
    /// </summary>
    private bool IsInitialized()
    {
        // 구매 시스템과 확장자가 활성화되어 있는지를 알려
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }



    /// <summary>
    /// Registering an id again replaces the earlier view, so the last registration wins.
    /// </summary>
    public void AddToDictionary(string str, GemItemView gemItemView) {
        if (dictionary.ContainsKey(str) == false) {
            dictionary.Add(str, gemItemView);
        } else {
            dictionary[str] = gemItemView;
        }
    }

    public void BuyConsumable(string productId)
    {
        BuyProductID(productId);
        // Re-arms the single retry for the next purchase; BuyProductID clears the flag on its
        // first uninitialized attempt.
        ifFirst = true;
    }


    public void BuyNonConsumable()
    {
    }


    public void BuySubscription()
    {
    }


    void BuyProductID(string productId)
    {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("IAP->Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("IAP->BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("IAP->BuyProductID FAIL. Not initialized.");

            // Only registered ids get a retry or a TurnOffSroud call; others only log. The first
            // failure retries once at once, and a failure with ifFirst false calls TurnOffSroud on
            // the item's view.
            if (dictionary.ContainsKey(productId)) {
                if (ifFirst == false) {
                    dictionary[productId].TurnOffSroud();
                } else {
                    ifFirst = false;
                    BuyProductID(productId);
                }
            }
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on Apple platforms; everywhere else it only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => 
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("IAP->RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP->OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP->OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        // 사용자가 소모품을 구매했음.

        bool validPurchase = true;  // 명시 적으로 형식이 잘못된 것으로 입증되지 않는 한 기본적으로 구매가 유효하도록설정

        // The validator throws IAPSecurityException for a receipt that fails validation, and that
        // marks the purchase invalid.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);

            // One Kochava purchase event is sent for each validated receipt, priced from the store
            // metadata.
            foreach(IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                Kochava.Event evt = new Kochava.Event(Kochava.EventType.Purchase);

                evt.price = (float)m_StoreController.products.WithID(productReceipt.productID).metadata.localizedPrice;
                evt.currency = m_StoreController.products.WithID(productReceipt.productID).metadata.isoCurrencyCode;
                evt.name = m_StoreController.products.WithID(productReceipt.productID).definition.id;

                // The receipt is a JSON wrapper holding Store and Payload. Payload is itself JSON,
                // with json and signature fields for the Google Play receipt.
                Dictionary<string, object> receiptWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(args.purchasedProduct.receipt);

                if(null != receiptWrapper)
                {
                    var format = (string)receiptWrapper["Store"];
                    var payload = (string)receiptWrapper["Payload"];

                    Dictionary<string, object> payloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                    if(null != payloadWrapper)
                    {
                        var receiptJson = (string)payloadWrapper["json"];
                        var receiptSignature = (string)payloadWrapper["signature"];
                        evt.setReceiptFromGooglePlayStore(receiptJson, receiptSignature);
                    }
                }

                Tracker.SendEvent(evt);
            }
        } catch (IAPSecurityException) {
            validPurchase = false;
        }

        // On the Amazon store the purchase counts as valid whatever the validator reported.
        if (StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore)
        {
            validPurchase = true;
        }

        if (validPurchase)
        {
            // 키 값과 일치하는 것이 없다면..... 어쩌자는거냐..
            if (dictionary.ContainsKey(args.purchasedProduct.definition.id))
            {
                Debug.Log(string.Format("IAP->ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                dictionary[args.purchasedProduct.definition.id].OnPurchasedSucceeded();
            }
            else
            {
                Debug.Log(string.Format("IAP->ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
        }
        else
        {
            // An invalid purchase notifies the view through OnPurchaseFailed, the same as a
            // failure reported by the store.
            if(dictionary.ContainsKey(args.purchasedProduct.definition.id))
            {
                dictionary[args.purchasedProduct.definition.id].OnPurchaseFailed();
            }
        }

        // (중요 IAP 전에 보안이 부족)
        // Unity IAP의 구매 처리 논리를 재정의 할 수 있습니다. 
        // CrossPlatformValidator를 구현하여 데스크톱 및 Mac Windows 스토어 영수증 형식을 검증.
        // 사용 설명서 : http://docs.unity3d.com/Manual/UnityIAPValidatingReceipts.html
        // ​​검증을 해킹 버전 아티팩트의 클라이언트-사이드의 사용은, 여전히 사용자에게 유효한 수신 없이 상품을 제공 출처를 승인하지 않도록하기 위해 엄격한 보안 권장. 
        // 데스크톱과 모바일 플랫폼의 이유와 함께 사용 하였음을 주의 구매 영수증을 검증하기위한 비홈 서버 체계의 권장 방식은
        // 비홈 서버 서비스에서 서버와 서버간에 통신 에뮬레이션 중요한 고객 IAP 정보 비교하여 승인 여부를 체크하는 역할을 한다.

        // return the appropriate status
        return PurchaseProcessingResult.Complete;
    }

    public virtual void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // 상품 구매 시도에 성공하지 못했습니다. 자세한 내용은 failureReason을 확인. 
        // 제품 ID와 failureReason을 전달하여 이 메소드를 등록하려는 applicationXYZ에 대해 생각
        Debug.Log(string.Format("IAP->OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // The lookup uses definition.id, while the log above prints storeSpecificId.
        if (dictionary.ContainsKey(product.definition.id))
        {
            dictionary[product.definition.id].OnPurchaseFailed();
        }
    }
}
