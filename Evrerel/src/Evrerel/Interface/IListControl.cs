namespace Evrerel.Interface
{
    /// <summary>
    /// Список устройства
    /// </summary>
    public interface IListControl
    {
        /// <summary>
        /// Кол-во секций в списке
        /// </summary>
        int SectionCount();

        /// <summary>
        /// Кол-во записей в секции
        /// </summary>
        int ItemCount(int section);

        /// <summary>
        /// Создать заголовок
        /// </summary>
        Control CreateHeader(int section);

        /// <summary>
        /// Создание записи
        /// </summary>
        Control CreateItem(int section, int index);

        /// <summary>
        /// Удалять ли заголовок после создания
        /// </summary>
        bool WillHeaderDestroy(Control ctrl, int section);

        /// <summary>
        /// Удалять ли запись после создания
        /// </summary>
        bool WillItemDestroy(Control ctrl, int section, int index);

        /// <summary>
        /// Высота заголовка секции
        /// </summary>
        float GetHeaderSpace(int section);

        /// <summary>
        /// Высота записи
        /// </summary>
        float GetItemSpace(int section, int index);

        /// <summary>
        /// Обработчик нажатия на запись
        /// </summary>
        void OnItemClick(int section, int index);

        /// <summary>
        /// Обработчик нажатия на заголовок
        /// </summary>
        void OnHeaderClick(int section);
        /// <summary>
        /// Unlike OnItemClick and OnHeaderClick, this handler gets no section or index, so it
        /// cannot tell which row it relates to.
        /// </summary>
        void OnBesideClick();
    }
}
