// Stand-in for the engine's scene module (namespace UnityEngine.SceneManagement): the game names the
// namespace and uses none of it, so this only makes that using line compile.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
