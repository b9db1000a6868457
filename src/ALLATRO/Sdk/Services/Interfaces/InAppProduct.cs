/*
 * Serializable description of one store product: its id, its purchase type and an iOS App Store
 * id.
 */
using UnityEngine.Purchasing;

namespace ALLATRO.Sdk.Services.Interfaces
{
    [System.Serializable]
    public class InAppProduct
    {
        public string productId;
        public ProductType productType;
        public string iosAppStoreId;
    }
}
