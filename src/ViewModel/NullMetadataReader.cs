/*
 * Metadata reader that reports a timestamp of zero on every call.
 */
using Dial.Catalogues.UpdateDetection;

namespace PremiumPlugInTemplate.ViewModel
{
    public class NullMetadataReader : IDatabaseMetadataReader
    {
        public long GetTimestamp()
        {
            return 0;
        }
    }
}
