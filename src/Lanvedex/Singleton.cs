namespace Lanvedex
{
    /// <summary>
    /// Single instance of a plain class, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
