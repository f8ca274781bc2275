// Stand-in for the BestHTTP plugin's Socket.IO part: the game only imports the namespace, so it holds nothing usable.
namespace BestHTTP.SocketIO
{
    internal static class SocketIOPlaceholder
    {
    }
}
