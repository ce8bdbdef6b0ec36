// Stand-in for the store's billing service (the platform's check of paid content). It answers
// unpaid for every product; only a test's own call may mark one bought. No key, setting or start
// passes it.
using System.Collections.Generic;

public static class Billing
{
    private static readonly HashSet<string> purchased = new HashSet<string>();

    /// <summary>Whether the store has a purchase of the product by this user.</summary>
    public static bool IsPurchased(string productId)
    {
        return purchased.Contains(productId);
    }

    /// <summary>For tests only: records a purchase as the store would after a payment.</summary>
    public static void MarkBoughtForTest(string productId)
    {
        purchased.Add(productId);
    }
}
