using System;
using StandIn.SignIn;

namespace Lanvedex
{
    /// <summary>
    /// Вход через социальную платформу (Google Play).
    /// </summary>
    public class SocialHandler : Singleton<SocialHandler>
    {
        /// <summary>
        /// Пользователь социальной платформы.
        /// </summary>
        public class User
        {
            public E_SocialType SocialType { get; private set; }

            /// <summary>
            /// Id пользователя на платформе (его и передают серверу как social token).
            /// </summary>
            public string Id { get; private set; }

            public string Name { get; private set; }

            public string Email { get; private set; }

            public User(E_SocialType socialType, string id, string name, string email)
            {
                SocialType = socialType;
                Id = id;
                Name = name;
                Email = email;
            }
        }

        public bool IsAuthenticated
        {
            get { return AuthUser != null; }
        }

        public User AuthUser { get; private set; }

        public event Action<bool> onAuthenticated;

        /// <summary>
        /// Войти. Результат приходит в onAuthenticated.
        /// </summary>
        public void Authenticate()
        {
            SignInService.Authenticate((success, signInUser) =>
            {
                AuthUser = success ? new User(E_SocialType.GooglePlay, signInUser.Id, signInUser.Name, signInUser.Email) : null;

                if (onAuthenticated != null)
                {
                    onAuthenticated(success);
                }
            });
        }
    }
}
