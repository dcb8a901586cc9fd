// Stand-in for Microsoft.Maui.ApplicationModel.FeatureNotSupportedException: what a device API
// throws where the platform lacks the feature.
namespace Microsoft.Maui.ApplicationModel
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }
}
