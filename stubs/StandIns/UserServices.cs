// Stand-in for the design language's user and organisation services: both read the client's
// settings (sections User and Organisation) instead of asking the maker's discovery service.
using EvsaTecDiscovery.Types;
using Microsoft.Extensions.Configuration;

namespace EvsaTecDesignLanguage.Blazor.Services.User
{
    public interface IUserService
    {
        DiscoveryUser UserViewModel { get; }
        event Action OnDataChanged;
    }

    public class ConfiguredUserService : IUserService
    {
        public ConfiguredUserService(IConfiguration configuration)
        {
            UserViewModel = new DiscoveryUser { Id = configuration["User:Id"] };
        }

        public DiscoveryUser UserViewModel { get; }

        // The settings never change while the app runs, so this is never raised.
        public event Action OnDataChanged { add { } remove { } }
    }
}

namespace EvsaTecDesignLanguage.Blazor.Services.Organisation
{
    public interface IOrganisationService
    {
        DiscoveryOrganisation OrganisationViewModel { get; }
        event Action OnDataChanged;
    }

    public class ConfiguredOrganisationService : IOrganisationService
    {
        public ConfiguredOrganisationService(IConfiguration configuration)
        {
            OrganisationViewModel = new DiscoveryOrganisation
            {
                Id = configuration["Organisation:Id"],
                Name = configuration["Organisation:Name"],
                Description = configuration["Organisation:Description"]
            };
        }

        public DiscoveryOrganisation OrganisationViewModel { get; }

        public event Action OnDataChanged { add { } remove { } }
    }
}
