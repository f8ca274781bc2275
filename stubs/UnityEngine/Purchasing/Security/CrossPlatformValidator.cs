// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): it refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        // Always throws IAPSecurityException: no receipt is ever valid here.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("The stand-in store validates no receipt.");
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message)
            : base(message)
        {
        }
    }
}
