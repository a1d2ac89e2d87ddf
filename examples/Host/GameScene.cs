namespace Host
{
    /// <summary>The Game scene (build index 1).</summary>
    public static class GameScene
    {
        public static void Build()
        {
        }
    }
}
