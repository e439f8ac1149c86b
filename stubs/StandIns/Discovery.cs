// Stand-in for the maker's discovery types: a user and an organisation as About shows them.
namespace EvsaTecDiscovery.Types
{
    public class DiscoveryUser
    {
        public string Id { get; set; }
    }

    public class DiscoveryOrganisation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
