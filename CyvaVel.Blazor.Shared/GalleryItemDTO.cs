using System.ComponentModel.DataAnnotations;

namespace CyvaVel.Blazor.Shared
{
    /// <summary>
    /// A webhook of the gallery. system and tags hold comma-joined lists; payloadExample is Base64.
    /// </summary>
    public class GalleryItemDTO
    {
        [Required]
        public string id { get; set; }
        [Required]
        public string name { get; set; }
        public string description { get; set; }
        [Required]
        public string system { get; set; } = string.Empty;
        public string systemIssue { get; set; }
        public string payloadExample { get; set; }
        public string contentType { get; set; }
        public string tags { get; set; } = string.Empty;
        public string response { get; set; }
    }
}
