using UnityEngine;

namespace Evrerel.StarWalk
{
    /// <summary>
    /// Объект поиска
    /// </summary>
    public interface ISearchObject
    {
        /// <summary>
        /// Тэг
        /// </summary>
        string tag { get; }

        /// <summary>
        /// Заголовок
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Комментарий
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Поисковый текст
        /// </summary>
        string Search { get; }

        /// <summary>
        /// Иконка
        /// </summary>
        Texture Icon { get; }
    }
}
