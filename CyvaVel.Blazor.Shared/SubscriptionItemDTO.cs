using System.ComponentModel.DataAnnotations;

namespace CyvaVel.Blazor.Shared
{
    /// <summary>
    /// An organisation's subscription to one gallery webhook, and where its payload goes.
    /// </summary>
    public class SubscriptionItemDTO
    {
        public string id { get; set; }
        [Required]
        public string name { get; set; }
        [Required]
        public string description { get; set; }
        public string docType { get; set; }
        public bool enabled { get; set; }
        public string hashSecret { get; set; }
        public string custom { get; set; }
        public WebHookDetail webHook { get; set; }
        public DestinationInfo destinationInfo { get; set; } = new DestinationInfo();
    }

    public class DestinationInfo
    {
        public string format { get; set; }
        [Required]
        public string url { get; set; }
        public string secretType { get; set; }
        public string secret { get; set; }
    }

    /// <summary>
    /// The gallery webhook a subscription or a delivery refers to.
    /// </summary>
    public class WebHookDetail
    {
        public string webHookId { get; set; }
        public string name { get; set; }
        public string system { get; set; }
    }
}
