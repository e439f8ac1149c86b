// Stand-in for the product's storage: the gallery, the subscriptions, the settings and the last
// deliveries, in memory.
using CyvaVel.Blazor.Shared;

namespace StandInServer
{
    public class Store
    {
        /// <summary>The pages' pager size.</summary>
        public const int PageSize = 7;

        public Dictionary<string, GalleryItemDTO> Gallery { get; } = new();
        public Dictionary<string, SubscriptionItemDTO> Subscriptions { get; } = new();
        public SettingsItemDTO Settings { get; set; } = new();
        /// <summary>Newest first, at most 100.</summary>
        public List<LogItemDTO> Log { get; } = new();

        /// <summary>Page -1 is every item in one page.</summary>
        public static PagedItems<T> Page<T>(List<T> all, int page)
        {
            return new PagedItems<T>
            {
                Items = page == -1 ? all : all.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).ToList(),
                TotalItems = all.Count,
                TotalPages = page == -1 ? 1 : (all.Count + PageSize - 1) / PageSize
            };
        }
    }
}
