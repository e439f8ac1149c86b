// Stand-in for the product server's SDK: About injects the profile client and calls nothing on it.
namespace CyvaVel.Blazor.Server.Sdk
{
    public interface IProfileClient
    {
    }

    public class StandInProfileClient : IProfileClient
    {
    }
}
