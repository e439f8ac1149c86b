// Stand-in for the design language's main-menu contract: the program names its menu component
// with AddAppMenu, and the layout shows it.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace EvsaTecDesignLanguage.Blazor.Components.MainMenu
{
    public interface IAppMenu
    {
    }

    public sealed class AppMenuRegistration
    {
        public AppMenuRegistration(Type menuType)
        {
            MenuType = menuType;
        }

        public Type MenuType { get; }
    }

    public static class AppMenuServiceCollectionExtensions
    {
        public static IServiceCollection AddAppMenu<TMenu>(this IServiceCollection services) where TMenu : IComponent, IAppMenu
        {
            return services.AddSingleton(new AppMenuRegistration(typeof(TMenu)));
        }
    }
}
