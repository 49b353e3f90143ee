/*
 * Shop popup listing a video package 0, diamond packages 1 to 3, a no-ads package 4 and a
 * no-ads-plus-4000 package 5. On wake it fills localized prices and titles from the store catalog
 * and rearranges the rows depending on whether the ads config hides the free button. Buying calls
 * a method on the Android activity through Pay, and PurchaseSuccess maps a string id to
 * CompletedPurchase, which grants diamonds or no-ads. Every frame it also swaps known English
 * labels and dollar prices for Chinese text.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class Shop : PopupUI {
    public static Shop instance;

    public Text title;
    string[] originalPrice;

    private void Awake() {
        instance = this;

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.SHOP, true);
        // add coin vide
        transform.Find("Window/Package0/Title").GetComponent<Text>().text = "+" + RemoteCfg.GetInt(RemoteCfg.Key.Diamond_Video_1st).ToString();
        //这里是设置按钮隐藏
        IsHideFreeBtn();
        
        AnalyticHelper.IAP_Impression();

        originalPrice = new string[5];
        for (int i = 1; i <= 5; ++i) {
            // The price label is the first child of each package's Icon, so the loop expects
            // Package1 to Package5 to exist.
            Text price = transform.Find("Window/Package" + i.ToString() + "/Icon").GetChild(0).GetComponent<Text>();
            originalPrice[i - 1] = price.text;

            Product product = InAppPurchaser.instance.GetProduct(i);
            // Without a catalog product, the label keeps its scene text.
            if (product != null) {
                // set price
                price.text = product.metadata.localizedPriceString;
                // set name
                string name = Regex.Replace(product.metadata.localizedTitle, @"\((.*)\)", string.Empty);
                transform.Find("Window/Package" + i.ToString() + "/Title").GetComponent<Text>().text = name;
                // tag
                if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_SaleOffIAP) && i == 5) {
                    Transform label = transform.Find("Window/Package" + i.ToString() + "/Label");
                    if (label != null) {
                        label.gameObject.SetActive(true);
                        label.GetChild(0).GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("LIMITED_SALE");
                    }
                }
            }
        }

    }

private void Update()
    {
        // Runs every frame, so labels set later are also replaced; replaced texts no longer match,
        // so later passes leave them as they are.
        SetChineseTexts();
    }

    private void SetChineseTexts()
    {
        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].text.Contains("SHOP"))
            {
                texts[i].text = "商店";
            }
            if (texts[i].text.Contains("VIP Pack"))
            {
                texts[i].text = "超级宝石礼包";
            }
            if (texts[i].text.Contains("Small Pack"))
            {
                texts[i].text = "宝石小礼包";
            }
            if (texts[i].text.Contains("Medium Pack"))
            {
                texts[i].text = "宝石礼包";
            }
            if (texts[i].text.Contains("Large Pack"))
            {
                texts[i].text = "宝石大礼包";
            }
            // Checked before the plain No Ads case; once replaced, the text no longer contains "No
            // Ads", so the later check leaves it.
            if (texts[i].text.Contains("No Ads +4000"))
            {
                texts[i].text = "4000宝石";
            }
            if (texts[i].text.Contains("No Ads"))
            {
                texts[i].text = "移除广告";
            }
            if (texts[i].text.Contains("0.99$"))
            {
                texts[i].text = "0.99元";
            }
            if (texts[i].text.Contains("2.99$"))
            {
                texts[i].text = "4.99元";
            }
            if (texts[i].text.Contains("3.99$"))
            {
                texts[i].text = "3.99元";
            }
            if (texts[i].text.Contains("4.99$"))
            {
                texts[i].text = "4.99元";
            }
            if (texts[i].text.Contains("9.99$"))
            {
                texts[i].text = "9.99元";
            }
        }
    }

public void IsHideFreeBtn()
    {
        bool isHide = AdsManager.instance.GetHideFreeBtnControl();

        if (isHide)
        {
            HideFreeBtn();
        }
        else
        {
            ShowFreeBtn();
        }
    }
    //更新无广告礼品
    void UpdateNoAds()
    {
        GameObject video = transform.Find("Window/Package0").gameObject;
        GameObject smallPack = transform.Find("Window/Package1").gameObject;
        GameObject mediumPack = transform.Find("Window/Package2").gameObject;
        GameObject largePack = transform.Find("Window/Package3").gameObject;
        GameObject noAds = transform.Find("Window/Package4").gameObject;
        GameObject noAdsMore = transform.Find("Window/Package5").gameObject;

        // Package 5 takes the video row's slot, and packages 1 to 3 stack 100 units apart below
        // it; a video row at y 200 puts them at 100, 0 and -100.
        noAdsMore.transform.localPosition = video.transform.localPosition;
        smallPack.transform.localPosition = video.transform.localPosition + Vector3.down * 100;
        mediumPack.transform.localPosition = video.transform.localPosition + Vector3.down * 200;
        largePack.transform.localPosition = video.transform.localPosition + Vector3.down * 300;


        noAds.SetActive(false);
        video.SetActive(false);
    }


    //免费按钮的展示
    void ShowFreeBtn()
    {
        
                Debug.Log("显示免费按钮");
        
        // Packages 1 to 3 move into package 4's slot and below it, 100 units apart, and package 4
        // is hidden while package 0 keeps its place.
        GameObject smallPack = transform.Find("Window/Package1").gameObject;
        GameObject mediumPack = transform.Find("Window/Package2").gameObject;
        GameObject largePack = transform.Find("Window/Package3").gameObject;
        GameObject noAds = transform.Find("Window/Package4").gameObject;
        smallPack.transform.localPosition = noAds.transform.localPosition;

        mediumPack.transform.localPosition = noAds.transform.localPosition + Vector3.down * 100;
        largePack.transform.localPosition = noAds.transform.localPosition + Vector3.down * 200;

        noAds.SetActive(false);
    }
    
        public void HideFreeBtn()
    {
            Debug.Log("隐藏免费按钮");
            UpdateNoAds();
    }

    public void SetNeedMore(int x)
    {
        // Fills the {0} placeholder of the localized text with the missing amount.
        title.text = LocalizationManager.instance.GetLocalizedValue("NEED_MORE_DIAMONDS").Replace("{0}", x.ToString());
    }

    public void ShowAds()
    {
        SoundManager.instance.PlayGameButton();
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.GETDIAMOND);
    }

    public void PurchasePackage(int id)
    {
        SoundManager.instance.PlayGameButton();
        Debug.Log("buy id :" + id);

        // Only ids 1, 2, 3 and 5 reach Pay; any other id only plays the sound and logs.
        if (id == 1)
        {
            Pay("1");
        }
        if (id == 2)
        {
            Pay("2");
        }
        if (id == 3)
        {
            Pay("3");
        }
        if (id == 5)
        {
            Pay("5");
        }
    }

    public void Pay(string id)
    {
        // Calls a pay method on the current Android activity through JNI, so this works only in an
        // Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("pay", id);
    }
    public void PurchaseSuccess(string id)
    {
        Debug.Log("callback id :" + id);

        // Each string id maps to the same number; any other value grants nothing.
        if (id == "1")
        {
            CompletedPurchase(1);
        }
        if (id == "2")
        {
            CompletedPurchase(2);
        }
        if (id == "3")
        {
            CompletedPurchase(3);
        }
        if (id == "5")
        {
            CompletedPurchase(5);
        }
    }
    public void CompletedPurchase(int id)
    {
        AnalyticHelper.IAP_Click(InAppPurchaser.instance.GetProductID(id));
        if (id == 5)
        {
            //no ads + 4000
            TopBar.instance.UpdateDiamond(4000, Income_Type.IAP);
            Configuration.instance.AddNoAds();
            // UpdateNoAds rearranges the rows and hides packages 0 and 4.
            UpdateNoAds();
        }
        else if (id == 4)
        {
            Configuration.instance.AddNoAds();
            UpdateNoAds();
        }
        else
        {
            // The diamond amount is read from the package's Text label without its plus sign, so
            // "+500" gives 500; int.Parse throws if the label is not a whole number.
            int diamond = int.Parse(transform.Find("Window/Package" + id + "/Text").GetComponent<Text>().text.Replace("+", string.Empty));
            TopBar.instance.UpdateDiamond(diamond, Income_Type.IAP);
        }
        Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("PURCHASE_SUCCESS"));
    }
}
