namespace CyvaVel.Blazor.Shared
{
    /// <summary>
    /// One delivery of a webhook: its attempts and the response that ended it.
    /// </summary>
    public class LogItemDTO
    {
        public List<LogAttempt> attempts { get; set; } = new List<LogAttempt>();
        public string finalResponse { get; set; }
        public LogSubscription subscription { get; set; }
        public WebHookDetail webHook { get; set; }
    }

    public class LogAttempt
    {
        public string attemptAt { get; set; }
        public string durationMs { get; set; }
    }

    public class LogSubscription
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
