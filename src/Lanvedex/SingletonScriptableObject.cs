using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Settings asset loaded once from Resources by its type name.
    /// </summary>
    public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                }
                return instance;
            }
        }
    }
}
