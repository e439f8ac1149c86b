namespace CyvaVel.Blazor.Shared
{
    /// <summary>
    /// One page of a list as the API returns it, with the totals the pager needs.
    /// </summary>
    public class PagedItems<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalItems { get; set; }
        public int TotalPages { get; set; }
    }
}
