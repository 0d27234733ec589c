// Stand-in for UnityEngine.Purchasing.Security (Unity IAP receipt validation): src/ imports it but uses nothing from it; one type makes the namespace exist.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception { }
}
