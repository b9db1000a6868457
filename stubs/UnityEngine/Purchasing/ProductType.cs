// Stand-in for Unity's in-app purchasing service (a billing service): the product kinds.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
