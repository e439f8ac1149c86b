using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;

namespace CyvaVel.Blazor.Client.Helpers
{
    /// <summary>
    /// The (message, heading) calls of the pages on the toast service, which itself takes only a
    /// message: the heading, when there is one, shows in bold above the message.
    /// </summary>
    public static class ToastServiceExtensions
    {
        public static void ShowInfo(this IToastService toastService, string message, string heading)
        {
            toastService.ShowInfo(WithHeading(message, heading));
        }

        public static void ShowSuccess(this IToastService toastService, string message, string heading)
        {
            toastService.ShowSuccess(WithHeading(message, heading));
        }

        public static void ShowError(this IToastService toastService, string message, string heading)
        {
            toastService.ShowError(WithHeading(message, heading));
        }

        private static RenderFragment WithHeading(string message, string heading) => builder =>
        {
            if (!string.IsNullOrEmpty(heading))
            {
                builder.OpenElement(0, "strong");
                builder.AddContent(1, heading);
                builder.CloseElement();
                builder.OpenElement(2, "br");
                builder.CloseElement();
            }
            builder.AddContent(3, message);
        };
    }
}
