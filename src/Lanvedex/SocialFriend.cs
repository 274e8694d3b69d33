using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Друг из соц. сети.
    /// </summary>
    public class SocialFriend
    {
        /// <summary>
        /// Идентификатор друга из соц. сети.
        /// </summary>
        public long SocialUserId { get; private set; }
        /// <summary>
        /// Имя друга из соц. сети.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Ссылка на аватар друга из соц. сети.
        /// </summary>
        public string AvatarUrl { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="socialUserId"> Идентификатор друга из соц. сети. </param>
        /// <param name="name"> Имя друга из соц. сети. </param>
        /// <param name="avatarUrl"> Ссылка на аватар друга из соц. сети. </param>
        public SocialFriend(long socialUserId, string name, string avatarUrl)
        {
            // Set once here, because all setters are private. The id is a long, while
            // UserInfo.SocialUserId is a string, so comparing the two needs a conversion.
            SocialUserId = socialUserId;
            Name = name;
            AvatarUrl = avatarUrl;
        }

        /// <summary>
        /// Вернуть строковое представление друга из соц. сети.
        /// </summary>
        /// <returns> Строковое представление. </returns>
        public override string ToString()
        {
            // Debug text that includes the name and avatar link exactly as given.
            return string.Format("[SocialFriend]" +
                " SocialUserId: {0}," +
                " Name: {1}," +
                " AvatarUrl: {2}", SocialUserId, Name, AvatarUrl);
        }
    }
}
