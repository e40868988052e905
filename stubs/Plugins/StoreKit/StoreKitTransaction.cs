// Stand-in for Prime31's StoreKitTransaction (iOS billing): the type only, the Android build never receives one.
public class StoreKitTransaction
{
}
