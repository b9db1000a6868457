// Stand-in for Unity's in-app purchasing receipt validation (a billing service's licence check). The
// tangles hold no key; the validator accepts only a receipt that the stand-in store wrote for this
// app's identifier and throws IAPSecurityException for any other.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public static class GooglePlayTangle
    {
        /// <summary>No key material here.</summary>
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        /// <summary>No key material here.</summary>
        public static byte[] Data() => new byte[0];
    }

    public class CrossPlatformValidator
    {
        private readonly string appIdentifier;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            appIdentifier = appBundleId;
        }

        /// <summary>The purchases a receipt holds, once it is known to be the store's and this app's.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Dictionary<string, string> fields = null;
            try
            {
                fields = JsonConvert.DeserializeObject<Dictionary<string, string>>(unityIAPReceipt ?? string.Empty,
                    new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
            catch (JsonException)
            {
            }
            if (fields == null || !fields.TryGetValue("Store", out var store) || store != StandInStore.Name
                || !fields.TryGetValue("TransactionID", out var transactionID) || !StandInStore.Wrote(transactionID, unityIAPReceipt))
            {
                throw new IAPSecurityException("The store did not write this receipt.");
            }
            if (fields["AppIdentifier"] != appIdentifier)
            {
                throw new IAPSecurityException("The receipt is for another app: " + fields["AppIdentifier"]);
            }
            return new IPurchaseReceipt[] { new StoreReceipt(fields["ProductID"], transactionID, fields["PurchaseDate"]) };
        }

        private class StoreReceipt : IPurchaseReceipt
        {
            private readonly string transactionID;

            public StoreReceipt(string productID, string transactionID, string purchaseDate)
            {
                this.productID = productID;
                this.transactionID = transactionID;
                this.purchaseDate = DateTime.Parse(purchaseDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            public string productID { get; }
            public DateTime purchaseDate { get; }

            public override string ToString() => productID + " " + transactionID + " " + purchaseDate.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
