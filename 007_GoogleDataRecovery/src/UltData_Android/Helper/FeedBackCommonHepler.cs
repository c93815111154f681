using TSCommon;

namespace UltData_Android.Helper
{
    public static class FeedBackCommonHepler
    {
        /// <summary>
        /// Feedback is taken on the product's support page.
        /// </summary>
        public static void ShowFeedBackDialog()
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.ProductSupport, "Feedback");
        }
    }
}
