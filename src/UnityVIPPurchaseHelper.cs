/*
 * Runs the same App Store purchase flow as UnityPurchaseHelper, but for the products in
 * NetManager's vipInfoDataList. It keeps one instance across scenes and initializes from Start,
 * InitPurchaseAfterData (also reached after a two-second delay through DelayInitPurchase),
 * RestorePurchases or OnPurchaseClicked. The purchase and restore coroutines wait until
 * OnInitialized has stored the controller and Apple extension. Results come back through
 * ProcessPurchase, which saves the receipt, or OnPurchaseFailed, which turns the reason into a
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityVIPPurchaseHelper : MonoBehaviour,IStoreListener
{
    //產品構造器
    private ConfigurationBuilder builder;
    //產品控制器
    private IStoreController m_Controller;
    // ios的一些拓展
    private IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// True only after OnInitialized; until then every entry point calls InitPurchase again.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// Set by either failure overload and reset only by a successful OnInitialized.
    /// </summary>
    private bool isInitFailed = false;
    private static UnityVIPPurchaseHelper instance;
    /// <summary>
    /// Null until some instance's Awake has run; afterwards always the first instance.
    /// </summary>
    public static UnityVIPPurchaseHelper Instance()
    {
        return instance;
    }

    private void Awake()
    {
        // The first instance persists across scenes, and later copies destroy their own
        // GameObject, so purchases report to a single listener.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        // If the VIP list is still empty at Start, setup is left to InitPurchaseAfterData or
        // DelayInitPurchase once the data is present.
        if (NetManager.Instance().userData.vipInfoDataList.Count > 0)
        {
            InitPurchaseAfterData();
        }
    }

    public void DelayInitPurchase()
    {
        // Invoke by method name runs InitPurchaseAfterData after two seconds, and its isInited
        // check makes the delayed call do nothing if setup already succeeded.
        Invoke("InitPurchaseAfterData", 2f);
    }


    public void InitPurchaseAfterData()
	{
        if (!this.isInited)
        {
            InitPurchase();
        }
    }


    // 初始化内购项目
    void InitPurchase()
    {
        var module = StandardPurchasingModule.Instance();
        this.builder = ConfigurationBuilder.Instance(module);
        List<VIPInfoData> list = NetManager.Instance().userData.vipInfoDataList;
        // Each VIP product ID is registered as a consumable under the same generic and App Store
        // ID, matching the ID InitAndPurchase sends later.
        for (int i = 0; i < list.Count; i++)
        {
            this.builder.AddProduct(list[i].iosproductidnew, ProductType.Consumable, new IDs()
            {
                {list[i].iosproductidnew,AppleAppStore.Name}
            });
        }
        // Asynchronous: the outcome is delivered later to OnInitialized or OnInitializeFailed on
        // this object.
        UnityPurchasing.Initialize(this, builder);
        Debug.Log("vip InitPurchase");
    }
    /// <summary>
    /// 初始化成功
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.m_Controller = controller;
        this.m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred App Store purchases only show a message through OnDeferred and do not close the
        // loading dialog.
        this.m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        this.isInited = true;
        this.isInitFailed = false;

        Debug.Log("vip OnInitialized");
    }
    private void OnDeferred(Product item)
    {
        Debug.Log("网络连接不稳");
        CommonFunc.ShowMessage("网络连接不稳，请稍后再试");
    }
    /// <summary>
    /// 初始化失败
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error, string message)
    {
        // The message is shown for either overload, and isInitFailed stays set until a later
        // initialization succeeds.
        this.isInitFailed = true;
        CommonFunc.ShowMessage("初始化失败，请稍后再试");
        Debug.Log("IAPInitializeFailed!!!" + "error：" + error + ", message:" + message);
    }
    /// <summary>
    /// 初始化失败
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        this.isInitFailed = true;
        CommonFunc.ShowMessage("初始化失败，请稍后再试");
        Debug.Log("IAPInitializeFailed!!!" + "Reason：" + error);
    }
    /// <summary>
    /// ios恢复购买
    /// </summary>
    public void RestorePurchases()
    {
        // If we are running on an Apple device ...
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Starts initialization if needed, then relies on the coroutine's wait rather than on
            // this call finishing.
            if (!this.isInited)
            {
                Debug.Log("RestorePurchases !isInited");
                InitPurchase();
            }
            // ... begin restoring purchases
            StartCoroutine("InitAndRestore");
        }
        Debug.Log("RestorePurchases");
    }
    /// <summary>
    /// Restored transactions reach ProcessPurchase, so their receipts are appended to PlayerPrefs
    /// like new purchases.
    /// </summary>
    IEnumerator InitAndRestore()
    {
        // If Purchasing has not yet been set up ...
        if (isInitFailed || (!this.isInited))
        {  // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("InitAndRestore isInitFailed || !isInited");
            StopCoroutine("InitAndRestore");
        }
        // Continues only after OnInitialized has run; after a failed initialization both fields
        // remain null and the wait keeps going.
        yield return new WaitUntil(() => { return m_Controller != null && m_AppleExtensions != null; });
        // The callback result only says whether the restore request succeeded; it carries no
        // products.
        this.m_AppleExtensions.RestoreTransactions((result) => {
            //The first phase of restoration. If no more responses are received on ProcessPurchase then 
           // no purchases are available to be restored.
           Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            StopCoroutine("InitAndRestore");
            return;
        });

    }
    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="index">商品序号</param>
    public void OnPurchaseClicked(int index)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // The message asks for a second tap, but the started coroutine still completes the
            // purchase once initialization succeeds.
            if (!this.isInited)
            {
                InitPurchase();
                CommonFunc.ShowMessage("正在初始化支付，请稍后再次点击购买");
            }
            StartCoroutine("InitAndPurchase", index);
        }
    }
    /// <summary>
    /// index is looked up in vipInfoDataList only after the wait, so it must be in range at that
    /// moment, not just at click time.
    /// </summary>
    IEnumerator InitAndPurchase(int index)
    {
        // If Purchasing has not yet been set up ...
        if (isInitFailed || (!this.isInited))
        {   // ... report the situation and stop. Consider either waiting longer, or retrying initialization.
            StopCoroutine("InitAndPurchase");
        }
        yield return new WaitUntil(() => { return m_Controller != null && m_AppleExtensions != null; });
        // Closed again by ProcessPurchase or OnPurchaseFailed when the store replies.
        CommonFunc.ShowLoadingDlg();
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        m_Controller.InitiatePurchase(NetManager.Instance().userData.vipInfoDataList[index].iosproductidnew);
        StopCoroutine("InitAndPurchase");
    }
    /// <summary>
    /// 购买成功
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        CommonFunc.CloseLoadingDlg();
        // An empty receipt from the Apple extension is treated as a failed purchase and nothing is
        // saved.
        string transactionReceipt = m_AppleExtensions.GetTransactionReceiptForProduct(e.purchasedProduct);
        if (string.IsNullOrEmpty(transactionReceipt))
        {
            CommonFunc.ShowMessage("购买失败，请稍后再试");
        }
        else
        {
            //先存储    登录检查更新存进数据库
            if (PlayerPrefs.GetString("transactionReceipt", "defaultValue") != "defaultValue")
            {
                PlayerPrefs.SetString("transactionReceipt", transactionReceipt + ',' + PlayerPrefs.GetString("transactionReceipt"));
            }
            else
            {
                PlayerPrefs.SetString("transactionReceipt", transactionReceipt);
            }
        }
        // Returning Complete in both branches finishes the transaction in the store whether or not
        // a receipt was kept.
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// 购买失败
    /// </summary>
    /// <param name="i"></param>
    /// <param name="p"></param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        CommonFunc.CloseLoadingDlg();
        string str = "支付失败，请稍后再试";
        // Any reason without a case keeps the default message; the numeric comments give each enum
        // value.
        switch (p)
        {
            case PurchaseFailureReason.UserCancelled://4
                str = "用户已取消支付";
                break;
            case PurchaseFailureReason.Unknown://7
                str = "发生未知错误，支付失败";
                break;
            case PurchaseFailureReason.PaymentDeclined://5
                str = "付款被拒绝，请稍后再试";
                break;
            case PurchaseFailureReason.ProductUnavailable://2
                str = "支付的产品有误，请稍后再试";
                break;
            case PurchaseFailureReason.DuplicateTransaction://6
                str = "重复交易，支付失败";
                break;
            case PurchaseFailureReason.ExistingPurchasePending://1
                str = "存在未完成的交易，请稍后";
                break;
            case PurchaseFailureReason.PurchasingUnavailable://0
                str = "支付不可用，请稍后再试";
                break;
            case PurchaseFailureReason.SignatureInvalid://3
                str = "签名无效，请稍后再试";
                break;
        }

        Debug.Log("OnPurchaseFailed");
        CommonFunc.ShowMessage(str,1.5f);
    }
}
