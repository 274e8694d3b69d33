using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Информация о пользователе.      
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Идентификатор пользователя.
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Отображаемое имя пользователя.
        /// </summary>
        public string Nickname { get; private set; }
        /// <summary>
        /// Псевдоним пользователя.
        /// </summary>
        public string Alias { get; private set; }
        /// <summary>
        /// E-Mail пользователя.
        /// </summary>
        public string Email { get; private set; }
        /// <summary>
        /// Пользователь является читером?
        /// </summary>
        public bool IsCheat { get; private set; }
        /// <summary>
        /// Пользователь получил достижение "Пролегендарный"?
        /// </summary>
        public bool IsLegendAchievement { get; private set; }
        /// <summary>
        /// Информация о туториалах,
        /// </summary>
        public TutorialSettings TutorialSettings { get; private set; }
        /// <summary>
        /// Идентификатор пользователя в соц. сети.
        /// </summary>
        public string SocialUserId { get; private set; }
        /// <summary>
        /// Тип соц. сети, которой принадлежит пользователь.
        /// </summary>
        public E_SocialType SocialType { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id"> Идентификатор пользователя. </param>
        /// <param name="nickname"> Отображаемое имя пользователя. </param>
        /// <param name="alias"> Псевдоним пользователя. </param>
        /// <param name="email"> E-Mail пользователя. </param>
        /// <param name="isCheat"> Пользователь является читером? </param>
        /// <param name="isLegendAchievement"> Пользователь получил достижение "Пролегендарный"? </param>
        /// <param name="tutorialSettings"> Информация о туториалах. </param>
        /// <param name="socialUserId"> Идентификатор пользователя в соц. сети. </param>
        /// <param name="socialType"> Тип соц. сети, которой принадлежит пользователь. </param>
        public UserInfo(int id, string nickname, string alias, string email, bool isCheat,
            bool isLegendAchievement, TutorialSettings tutorialSettings, string socialUserId, E_SocialType socialType)
        {
            // The constructor stores values as given, with no checks for null or empty strings.
            Id = id;
            Nickname = nickname;
            Alias = alias;
            Email = email;
            IsCheat = isCheat;
            IsLegendAchievement = isLegendAchievement;
            // The reference is kept, not copied, so Complete calls made on the same
            // TutorialSettings object show up here.
            TutorialSettings = tutorialSettings;
            // Social id is a string here but a long in SocialFriend.
            SocialUserId = socialUserId;
            SocialType = socialType;
        }

        /// <summary>
        /// Устновить отображаемое имя пользователя.
        /// </summary>
        /// <param name="value"> Новое значение. </param>
        public void SetNickname(string value)
        {
            // Stored as given, including null or empty. Id, Alias and IsCheat have no setter and
            // change only through a new instance.
            Nickname = value;
        }

        /// <summary>
        /// Установить почту пользователя.
        /// </summary>
        /// <param name="value"> Новое значение. </param>
        public void SetEmail(string value)
        {
            Email = value;
        }

        /// <summary>
        /// Установить достижение "Пролегендарный".
        /// </summary>
        /// <param name="value"> Новое значение. </param>
        public void SetLegendAchievement(bool value)
        {
            // Takes a bool, so the achievement can be cleared as well as granted.
            IsLegendAchievement = value;
        }

        /// <summary>
        /// Установить информацию о соц. сети.
        /// </summary>
        /// <param name="socialType"> Тип соц. сети, которой принадлежит пользователь. </param>
        /// <param name="socialUserId"> Идентификатор пользователя в соц. сети. </param>
        public void SetSocial(E_SocialType socialType, string socialUserId)
        {
            // After construction, type and id change only together through this method, so they
            // keep describing the same network.
            SocialType = socialType;
            SocialUserId = socialUserId;
        }
    }
}
