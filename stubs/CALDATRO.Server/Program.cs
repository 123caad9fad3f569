// Replaces the CALDATRO web API for running here: a local server on 127.0.0.1 that answers the program's API clients.
namespace CALDATRO.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ApiServer.Run(args);
        }
    }
}
