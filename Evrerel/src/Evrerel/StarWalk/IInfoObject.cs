namespace Evrerel.StarWalk
{
    /// <summary>
    /// Объект по информации.
    /// Содержит факты и рисунки
    /// </summary>
    public interface IInfoObject
    {
        /// <summary>
        /// Тэг объекта. Уникальный идентификатор
        /// </summary>
        string tag { get; }

        /// <summary>
        /// Тэг галереи.
        /// </summary>
        string galleryTag { get; }

        /// <summary>
        /// Заголовок
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Получить коллекцию тэгов объекта (Факты)
        /// </summary>
        /// <returns>Коллекция тэгов</returns>
        string[] GetFactsIdentifiers();

        /// <summary>
        /// Получить тип объекта с рисунками
        /// </summary>
        /// <returns>Тип рисунков</returns>
        string GetFiguresKind();

        /// <summary>
        /// Получить описание объекта (Аннотацию)
        /// </summary>
        /// <returns>Описание объекта</returns>
        string GetValueForKey(string key);
    }
}
