// Stand-in for the BestHTTP plugin: the HTTP verbs a request can use.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
