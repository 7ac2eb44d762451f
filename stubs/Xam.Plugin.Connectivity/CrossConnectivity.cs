// Stand-in for Xam.Plugin.Connectivity: the device's network state, which a test may switch off.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        public bool IsConnected { get; set; } = true;
    }
}
