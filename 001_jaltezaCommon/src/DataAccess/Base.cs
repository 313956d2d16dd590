namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// This class is the base class for each access class. It implements an internal Factory to provide
    /// an instance of a class.
    /// </summary>
    /// <typeparam name="T">The type that should be instantiated.</typeparam>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class Base<T> where T : Base<T>
    {
        /// <summary>
        /// Gets an instance of a class of type T, which derives from Base.
        /// </summary>
        /// <returns>An instance of a class of type T.</returns>
        public static T GetInstance()
        {
            // InstanceProvider caches one instance per type, so every caller shares it. The result
            // is null when no implementation can be loaded.
            return InstanceProvider.GetInstance<T>();
        }
    }
}
