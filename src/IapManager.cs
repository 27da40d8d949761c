using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Buys and restores the No-Ads pack through the store. Only a paid answer sets NoAds and unlocks
/// DONUT (7), the pack's exclusive character.
/// </summary>
public class IapManager : MonoBehaviour
{
    public static IapManager Instance;

    private readonly string productId = "noads";
    private readonly string price = "2.99"; // USD

    private void Awake()
    {
        Instance = this;
    }

    public void BuyNoADS()
    {
        Billing.Purchase(productId, isPaid => OnAnswer(isPaid, true));
    }

    public void RestorePurchases()
    {
        Billing.Restore(productId, isPaid => OnAnswer(isPaid, false));
    }

    private void OnAnswer(bool isPaid, bool isNewPurchase)
    {
        if (isPaid)
        {
            ObscuredPrefs.SetBool("NoAds", true);
            ObscuredPrefs.SetBool("CharacterUnlock7", true);
            ObscuredPrefs.Save();
            UIManager.instance.GetCharacterUnlockInfo();
            ADManager.Instance.HideBanner();
            // The offers go and an open gallery shows the unlocked page, as the next refresh would.
            UIManager.instance.noads.SetActive(false);
            if (UIManager.instance.objCharacterPanel.activeSelf)
            {
                UIManager.instance.character_NoAds.SetActive(false);
                UIManager.instance.SetCharacterInfo();
            }

            if (isNewPurchase)
            {
                M_AppsFlyer.Instance.TrackRichEvent(productId, price, "NoAds");
            }
        }

        UIManager.instance.objLoadingPanel.SetActive(false);
    }
}
