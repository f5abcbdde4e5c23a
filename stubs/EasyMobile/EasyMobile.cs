// Stand-in for EasyMobile's IAP and ads. The store answers unpaid: Purchase raises PurchaseFailed.
// IAPManager.StandInSucceeds is for tests only: a test sets it to make purchases complete; Engine.Reset clears it.
// A rewarded ad, shown, completes at once.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EasyMobile {
    public class IAPProduct {
        public string Name { get; private set; }

        internal IAPProduct (string name) {
            Name = name;
        }
    }

    public static class IAPManager {
        public static bool StandInSucceeds;
        public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed;

        static IAPManager () {
            Engine.OnReset += () => {
                StandInSucceeds = false;
                PurchaseCompleted = PurchaseFailed = null;
            };
        }

        public static bool IsInitialized () {
            return true;
        }

        // The stand-in store holds no product data.
        public static ProductMetadata GetProductLocalizedData (string productName) {
            return null;
        }

        public static void Purchase (string productName) {
            var product = new IAPProduct(productName);
            if (StandInSucceeds) {
                Debug.Log("IAP: bought " + productName);
                PurchaseCompleted?.Invoke(product);
            } else {
                Debug.Log("IAP: purchase failed (unpaid) " + productName);
                PurchaseFailed?.Invoke(product);
            }
        }
    }

    public enum RewardedAdNetwork {
        None
    }

    public class AdLocation {
        public static readonly AdLocation Default = new AdLocation();
    }

    public static class Advertising {
        public static event Action<RewardedAdNetwork, AdLocation> RewardedAdCompleted;

        static Advertising () {
            Engine.OnReset += () => RewardedAdCompleted = null;
        }

        public static void ShowRewardedAd () {
            Debug.Log("EasyMobile: rewarded ad shown");
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.None, AdLocation.Default);
        }
    }
}
