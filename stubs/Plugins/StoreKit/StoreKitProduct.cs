// Stand-in for Prime31's StoreKitProduct (iOS billing): the type only, the Android build never fills it.
public class StoreKitProduct
{
}
