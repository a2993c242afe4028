namespace CaldeLix.control
{
    // Singleton model of objects for global access
    public sealed class Singleton
    {
        /// <summary>
        /// Lazy builds the one instance on first Instance read, even across threads.
        /// </summary>
        private static readonly System.Lazy<Singleton> lazy =
        new System.Lazy<Singleton>(() => new Singleton());

        public static Singleton Instance { get { return lazy.Value; } }

        private Singleton()
        {
        }
    }
}
