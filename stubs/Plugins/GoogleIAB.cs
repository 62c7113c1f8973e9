// Stand-in for the GoogleIAB billing plug-in (Google Play in-app billing): billing is supported, but the
// inventory has no products, prices or purchases, and every purchase fails (the failure action is called).
// Test hook: GoogleIAB.testAnswerPaid(sku) makes the next purchaseProduct(sku) succeed once. Only a test's
// own call may set it; nothing in the game or the host calls it.
using UnityEngine;

public static class GoogleIAB
{
    static string paidSku;

    public static void init(string publicKey)
    {
        Engine.Notice("GoogleIAB: init: billing supported");
    }

    public static void queryInventory(string[] skus)
    {
        // No product comes back, so no price reaches the listener.
        Engine.Notice("GoogleIAB: queryInventory " + string.Join(", ", skus) + ": no products, no purchases");
    }

    public static void purchaseProduct(string sku)
    {
        // This stub answers at once, inside this call; real billing reports the result later
        // through events.
        GoogleIABEventListener listener = GoogleIABEventListener.googleIABEventListener;
        if (sku == paidSku)
        {
            paidSku = null;
            Engine.Notice("GoogleIAB: purchase " + sku + ": paid (test)");
            if (listener != null && listener.purchaseSucceededAction != null)
                listener.purchaseSucceededAction();
            return;
        }
        Engine.Notice("GoogleIAB: purchase " + sku + ": failed, not paid");
        if (listener != null && listener.purchaseFailedAction != null)
            listener.purchaseFailedAction();
    }

    /// <summary>For tests only: the next purchaseProduct(sku) succeeds once.</summary>
    public static void testAnswerPaid(string sku)
    {
        paidSku = sku;
    }
}
