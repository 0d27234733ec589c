/*
 * Connects Unity IAP to the game and reports every purchase outcome to
 * PurchaseFlow.OnPurchaseResult as the string "Success" or "Fail". InitializePurchasing registers
 * the products and starts Unity IAP. OnInitialized then stores the controller and extension
 * provider, and IsInitialized checks both before any price query, purchase or restore. Until that
 * callback arrives, prices read "error" and purchases fail right away.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InAppManager : MonoBehaviour, IStoreListener
{
    #region 변수, 프로퍼티 선언
    static InAppManager _instance = null;
    /// <summary>
    /// Finds an existing component in the scene, or creates a persistent GameObject that carries
    /// one.
    /// </summary>
    public static InAppManager Instance {
        get {
            if (_instance == null) {
                _instance = (InAppManager)FindObjectOfType(typeof(InAppManager));
            }

            if (_instance == null) {
                GameObject container = new GameObject();
                container.name = "InAppManager";
                DontDestroyOnLoad(container);
                _instance = container.AddComponent<InAppManager>();
            }

            return _instance;
        }
    }

    private IStoreController storeController;
    private IExtensionProvider extensionProvider;

    #endregion

    void Awake() {
        DontDestroyOnLoad(this.gameObject);
    }

    public void InitializePurchasing() {
        // Once the controller has been stored, further calls do nothing.
        if (storeController == null) {
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            //복원을 위해서 모든 상품을 다 추가해 줌.
            foreach (int index in CharacterNames.CharacterKeys.Keys) {
                // Each value in CharacterKeys is registered as a consumable product ID.
                builder.AddProduct(CharacterNames.CharacterKeys[index], ProductType.Consumable);
            }

            UnityPurchasing.Initialize(this,builder);
        }
    }

    #region 초기화
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        storeController = controller;
        extensionProvider = extensions;
    }

    /// <summary>
    /// The failure is ignored. The controller stays null, so purchases keep reporting Fail and
    /// prices keep returning "error".
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
    }

    private bool IsInitialized() {
        return (storeController != null && extensionProvider != null);
    }

    #endregion

    #region 제품 가격 체크
    /// <summary>
    /// Returns the sentinel "error" when the store is not initialized, the ID is unknown or the
    /// product cannot be bought.
    /// </summary>
    public string GetLocalizedPrice(string PcKey) {
        if (IsInitialized()) {
            Product product = storeController.products.WithID(PcKey);
            if (product != null && product.availableToPurchase) {
                return product.metadata.localizedPriceString;
            }
        }
        return "error";
    }
    #endregion

    #region 제품 구매
    /// <summary>
    /// Failures are reported at once. Success is reported later, from ProcessPurchase, after the
    /// store completes the purchase.
    /// </summary>
    public void BuyProduct(string PcKey) {
        if (IsInitialized()) {
            Product product = storeController.products.WithID(PcKey);
            if (product != null && product.availableToPurchase) {
                storeController.InitiatePurchase(product);
            }
            else
            {
                PurchaseFlow.OnPurchaseResult("Fail");
            }
        }
        else
        {
            PurchaseFlow.OnPurchaseResult("Fail");
        }
    }
    #endregion

    #region 구매 복원
    public void RestorePurchases() {
        if (!IsInitialized())
            return;

        // Restore runs only on iOS and macOS players. On other platforms it silently does nothing,
        // and the restore result is discarded.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            IAppleExtensions apple = extensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => { });
        }
    }
    #endregion

    #region 정상적으로 구매 완료, 자동으로 트랜젝션 확인
    /// <summary>
    /// Reports Success without looking at which product args carries. Returning Complete tells the
    /// store the transaction is finished, so it will not be delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Buy Success!!
        PurchaseFlow.OnPurchaseResult("Success");
        return PurchaseProcessingResult.Complete;
    }
    #endregion

    #region 결재 실패
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        PurchaseFlow.OnPurchaseResult("Fail");
    }
    #endregion
}
