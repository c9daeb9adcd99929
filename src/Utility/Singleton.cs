namespace Utility
{
    /// <summary>
    /// Plain-class singleton. Instance makes the object on first use; Dispose lets it go, so the
    /// next Instance is a fresh object.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }

        /// <summary>
        /// Subclasses release their own state and then call base.Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            if ((object)instance == this)
            {
                instance = null;
            }
        }
    }
}
