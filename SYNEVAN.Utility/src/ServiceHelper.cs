namespace SYNEVAN.Utility
{
    /// <summary>
    /// Hands out the service classes.
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// Returns the one shared instance of the service type, created on first use. Safe to
        /// call from several threads at once.
        /// </summary>
        public static T GetService<T>() where T : new()
        {
            return ServiceInstance<T>.Instance;
        }

        /// <summary>
        /// The runtime runs a type's static initialiser once, under a lock, so each service
        /// type gets exactly one instance.
        /// </summary>
        private static class ServiceInstance<T> where T : new()
        {
            public static readonly T Instance = new T();
        }
    }
}
