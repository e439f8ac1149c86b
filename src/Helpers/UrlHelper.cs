/*
 * Builds a relative "Discussions/" link from a product name: " | " separators are removed first,
 * then spaces, and the rest is URL-encoded, so "A | B C" becomes "Discussions/ABC".
 */
using System.Web;

namespace CyvaVel.Blazor.Client.Helpers
{
    public static class UrlHelper
    {
        public static string SafeUrl(string productName)
        {
            if (productName.Contains(" | ") || productName.Contains(" "))
            {
                productName = productName.Replace(" | ", "");
                productName = productName.Replace(" ", "");
            }

            return $"Discussions/{HttpUtility.UrlEncode(productName)}";
        }

        
    }
}
