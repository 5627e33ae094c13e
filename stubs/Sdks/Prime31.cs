// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB): a billing service, not rebuilt. It
// answers unpaid: nothing is bought or consumed unless a test's own call makes a purchase succeed.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        public static readonly List<string> Consumed = new List<string>();
        public static void consumeProduct(string sku) => Consumed.Add(sku);
    }
}
