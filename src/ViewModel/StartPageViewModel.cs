/*
 * Declares a view model whose only member is an empty constructor, so it holds no state.
 */
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using Dial.Infrastructure.Logging;

namespace PremiumPlugInTemplate.ViewModel
{
    internal class StartPageViewModel : ViewModelBase
    {
        public StartPageViewModel()
        {
        }
    }
}
