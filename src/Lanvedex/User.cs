using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Данные пользователя.      
    /// </summary>
    public class User
    {
        /// <summary>
        /// The class holds no members beyond this empty constructor.
        /// </summary>
        public User()
        {

        }
    }
}
