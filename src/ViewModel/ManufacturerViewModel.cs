/*
 * Declares the manufacturer page view model, which has no state or behaviour of its own.
 */
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// The Manufacturer View of the Plugin.
    /// </summary>
    internal class ManufacturerViewModel : ViewModelBase
    {
        public ManufacturerViewModel()
        {

        }
    }
}
