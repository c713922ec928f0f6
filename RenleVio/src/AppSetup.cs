using Autofac;
using FluentValidation;
using RenleVio.Data;
using RenleVio.Data.Api;
using RenleVio.Data.Cache;
using RenleVio.Data.Services;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Interactors;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Home;
using RenleVio.Presentation.Menu;
using RenleVio.Presentation.Startup;
using RenleVio.Presentation.Startup.SelectCity;
using RenleVio.Utils;

namespace RenleVio
{
    /// <summary>
    /// Registers the shared services; each platform's setup adds its own implementations on top.
    /// </summary>
    public class AppSetup
    {
        public IContainer CreateContainer()
        {
            var cb = new ContainerBuilder();
            RegisterDependencies(cb);
            return cb.Build();
        }

        protected virtual void RegisterDependencies(ContainerBuilder cb)
        {
            // One session holds the current city and the cold-start flag for the whole run.
            cb.RegisterType<UserSession>().SingleInstance();
            cb.RegisterType<UserCache>();

            // The client sets its HttpClient's timeout, which works only before the first request.
            cb.RegisterType<ApiClient>().SingleInstance();
            cb.RegisterType<ApiUriBuilder>();
            cb.RegisterType<WebViewUriBuilder>();
            cb.RegisterType<WebViewService>();

            cb.RegisterType<CityService>().As<ICityService>();
            cb.RegisterType<MenuService>().As<IMenuService>();
            cb.RegisterType<UserService>().As<IUserService>();

            cb.RegisterType<GetCitiesUseCase>();
            cb.RegisterType<GetSelectedCityUseCase>();
            cb.RegisterType<SaveSelectedCityUseCase>();
            cb.RegisterType<GetMenuItemsUseCase>();
            cb.RegisterType<SendPositionUseCase>();

            cb.RegisterType<GetCitiesRequestMessageValidator>().As<IValidator<GetCitiesRequestMessage>>();
            cb.RegisterType<SaveSelectedCityRequestMessageValidator>().As<IValidator<SaveSelectedCityRequestMessage>>();
            cb.RegisterType<GetMenuItemsRequestMessageValidator>().As<IValidator<GetMenuItemsRequestMessage>>();
            cb.RegisterType<SendPositionRequestMessageValidator>().As<IValidator<SendPositionRequestMessage>>();

            cb.RegisterType<StartupViewModel>();
            cb.RegisterType<SelectCityViewModel>();
            cb.RegisterType<HomeViewModel>();
            cb.RegisterType<MenuViewModel>();
            cb.RegisterType<MenuItemViewModel>();

            cb.RegisterType<Navigator>().As<INavigator>().SingleInstance();
            cb.RegisterType<EasyPermissions>();
        }
    }
}
