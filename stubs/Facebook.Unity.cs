// Stand-in for the Facebook SDK for Unity: SceneLoader names the namespace and calls nothing in it.
namespace Facebook.Unity
{
    public static class FB { }
}
