using System;
using GoogleDataRecovery.Helper;
using Xunit;

namespace Tests.Google
{
    // ChatContent.CanExport (a WPF control) reads an attachment's size text back by its unit to
    // check the free space before the export; this is its rule, on what LongToSizeString writes.
    public class AttachmentSizeTests
    {
        [Fact]
        public void SizeTextIsReadBackByTheExportSpaceCheck()
        {
            foreach (long size in new[] { 512L, 1536L, 5L << 30, 3L << 40 })
            {
                string text = FileSizeHelper.LongToSizeString(size);
                double bytes = text.Contains("MB") ? Convert.ToDouble(text.Trim("MB".ToCharArray())) * 1024 * 1024
                    : text.Contains("KB") ? Convert.ToDouble(text.Trim("KB".ToCharArray())) * 1024
                    : Convert.ToDouble(text.Trim("B".ToCharArray()));
                Assert.Equal((double)size, bytes);
            }
        }
    }
}
