namespace AlterEgo
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AlterEgo game = new AlterEgo())
            {
                game.Run();
            }
        }
    }
}
