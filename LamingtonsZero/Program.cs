namespace Lamingtons_Zero
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        public static void Main(string[] args)
        {
            using (MyGameCore game = new MyGameCore())
            {
                game.Run();
            }
        }
    }
}
