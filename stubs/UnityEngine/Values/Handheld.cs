// Stand-in for Unity's UnityEngine.Handheld (engine not available here): there is no movie player, the request is logged.
namespace UnityEngine
{
    public static class Handheld
    {
        public static string lastMoviePath { get; private set; }

        public static bool PlayFullScreenMovie(string path)
        {
            lastMoviePath = path;
            Debug.Log("[Handheld] PlayFullScreenMovie: " + path);
            return true;
        }
    }
}
