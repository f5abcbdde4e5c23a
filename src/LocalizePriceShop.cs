/*
 * Shows the store's localized price for product nameId in the Text on this object, and leaves the
 * text as it is when no metadata comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using UnityEngine.Purchasing;

public class LocalizePriceShop : MonoBehaviour
{
    Text txtTextPrice;
    public string nameId;
    void Awake()
    {
        txtTextPrice = this.GetComponent<Text>();
    }

    void Start()
    {
        ProductMetadata med = IAPManager.GetProductLocalizedData(nameId);
        if (med != null)
        {
            txtTextPrice.text = med.localizedPriceString;
        }
    }
}
