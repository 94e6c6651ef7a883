// Stand-in for the app store's billing service (in-app purchases). No store exists here: every purchase answers unpaid and every restore not restored.
// Only a test's own call (TestPay) makes the next purchase of a product answer paid.
using System.Collections.Generic;

public static class AppStore
{
    static readonly HashSet<string> paid = new HashSet<string>();

    public static bool Purchase(string productId) => paid.Remove(productId);
    public static bool RestorePurchases() => false;

    public static void TestPay(string productId) => paid.Add(productId);
}
