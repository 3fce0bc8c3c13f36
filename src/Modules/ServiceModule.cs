/*
 * Registers the plug-in's services with Ninject; DatabaseAccess and NavigationFrameViewModel are
 * singletons shared by every consumer, while each other binding yields a new instance per
 * resolution.
 */
using Ninject.Modules;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using PremiumPlugInTemplate.ViewModel;

namespace PremiumPlugInTemplate.Modules
{
	internal class ServiceModule : NinjectModule
	{
		public override void Load()
		{
			Bind<DatabaseAccess>().ToSelf().InSingletonScope();
			Bind<LanguageController>().ToSelf();
			Bind<SearchController>().ToSelf();
			Bind<PictureRepository>().ToSelf();
			Bind<LoggingController>().ToSelf();
			Bind<NavigationFrameViewModel>().ToSelf().InSingletonScope();
			Bind<DataSheetRepository>().ToSelf();
			Bind<WebsiteLinkController>().ToSelf();
		}
	}
}
