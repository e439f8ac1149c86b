// Stand-in for the product server's API: what the client's pages ask, answered from the Store.
using System.Diagnostics;
using System.Net.Http.Headers;
using CyvaVel.Blazor.Client.Helpers;
using CyvaVel.Blazor.Shared;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;

namespace StandInServer
{
    /// <summary>
    /// List, read, store and delete for one kind of item. [ApiController] answers 400 to a body
    /// that fails its data annotations, before anything is stored.
    /// </summary>
    public abstract class ItemsController<T> : ControllerBase
    {
        protected abstract Dictionary<string, T> Items { get; }
        protected abstract string IdOf(T item);

        [HttpGet]
        public PagedItems<T> List(int page = 1)
        {
            lock (Items) return Store.Page(Items.Values.ToList(), page);
        }

        [HttpGet("{id}")]
        public ActionResult<T> Get(string id)
        {
            lock (Items) return Items.TryGetValue(id, out var item) ? item : NotFound();
        }

        /// <summary>The route says "new" for a new item; the body's own id is the key.</summary>
        [HttpPost("{id}")]
        public IActionResult Post(string id, T item)
        {
            lock (Items) Items[IdOf(item)] = item;
            return Ok();
        }

        [HttpDelete("{id}")]
        public IActionResult Delete(string id)
        {
            lock (Items) return Items.Remove(id) ? Ok() : NotFound();
        }
    }

    [ApiController, Route("api/gallery")]
    public class GalleryController(Store store) : ItemsController<GalleryItemDTO>
    {
        protected override Dictionary<string, GalleryItemDTO> Items => store.Gallery;
        protected override string IdOf(GalleryItemDTO item) => item.id;
    }

    [ApiController, Route("api/subscription")]
    public class SubscriptionController(Store store) : ItemsController<SubscriptionItemDTO>
    {
        protected override Dictionary<string, SubscriptionItemDTO> Items => store.Subscriptions;
        protected override string IdOf(SubscriptionItemDTO item) => item.id;
    }

    [ApiController, Route("api/settings")]
    public class SettingsController(Store store) : ControllerBase
    {
        [HttpGet]
        public SettingsItemDTO Get() => store.Settings;

        [HttpPost]
        public IActionResult Post(SettingsItemDTO settings)
        {
            store.Settings = settings;
            return Ok();
        }
    }

    [ApiController, Route("api/log")]
    public class LogController(Store store) : ControllerBase
    {
        [HttpGet]
        public PagedItems<LogItemDTO> List(int page = 1)
        {
            lock (store.Log) return Store.Page(store.Log.ToList(), page);
        }
    }

    /// <summary>
    /// Sends the subscription's gallery webhook payload to its URL once, logs the delivery and
    /// answers whether the destination took it.
    /// </summary>
    [ApiController, Route("api/testwebhook")]
    public class TestWebHookController(Store store, IHttpClientFactory httpClientFactory) : ControllerBase
    {
        [HttpPost("{id}")]
        public async Task<IActionResult> Post(string id, SubscriptionItemDTO subscription)
        {
            GalleryItemDTO webHook;
            lock (store.Gallery) store.Gallery.TryGetValue(subscription.webHook?.webHookId ?? string.Empty, out webHook);
            if (webHook == null)
            {
                return Failure(StatusCodes.Status404NotFound, "The subscription's webhook is not in the gallery");
            }

            var attemptAt = DateTimeOffset.UtcNow;
            var stopwatch = Stopwatch.StartNew();
            string finalResponse;
            string failure = null;
            try
            {
                var payload = FieldHelper.DecodeBase64(webHook.payloadExample);
                var request = new HttpRequestMessage(HttpMethod.Post, subscription.destinationInfo.url)
                {
                    Content = new StringContent(payload, MediaTypeHeaderValue.Parse(string.IsNullOrEmpty(webHook.contentType) ? "application/json" : webHook.contentType))
                };
                request.Headers.Add("X-CD-WEBHOOK-TEST", attemptAt.ToString("o"));
                using var response = await httpClientFactory.CreateClient().SendAsync(request);
                finalResponse = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                if (!response.IsSuccessStatusCode)
                {
                    failure = "Destination answered " + finalResponse;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or FormatException or InvalidOperationException or TaskCanceledException)
            {
                failure = ex.Message;
                finalResponse = $"{StatusCodes.Status502BadGateway} {ex.Message}";
            }
            stopwatch.Stop();

            var entry = new LogItemDTO
            {
                attempts = { new LogAttempt { attemptAt = attemptAt.ToString("o"), durationMs = stopwatch.ElapsedMilliseconds.ToString() } },
                finalResponse = finalResponse,
                subscription = new LogSubscription { id = subscription.id, name = subscription.name },
                webHook = subscription.webHook
            };
            lock (store.Log)
            {
                store.Log.Insert(0, entry);
                if (store.Log.Count > 100) store.Log.RemoveRange(100, store.Log.Count - 100);
            }

            return failure == null ? Ok() : Failure(StatusCodes.Status502BadGateway, failure);
        }

        private IActionResult Failure(int status, string reason)
        {
            // The page shows the reason phrase, which must be one line of plain ASCII.
            HttpContext.Features.Get<IHttpResponseFeature>().ReasonPhrase = new string(reason.Where(c => c >= ' ' && c < 127).ToArray());
            return StatusCode(status);
        }
    }
}
