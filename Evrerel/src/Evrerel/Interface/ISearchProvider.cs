using System.Collections.Generic;

namespace Evrerel.Interface
{
    /// <summary>
    /// Row lookups come in two shapes: by tab, section and index (cache id, prefab paths, click
    /// audio), or by SearchItem with its SearchTab (colors, spacing, detail type). FilterItems
    /// takes its result list by ref, so an implementation may fill the caller's list or hand back a
    /// different one.
    /// </summary>
    public interface ISearchProvider
    {
        /// <summary>
        /// Кол-во вкладок поиска
        /// </summary>
        int NumTabs { get; }

        /// <summary>
        /// Данные вкладки поиска
        /// </summary>
        /// <param name="tabIndex">
        /// Номер вкладки
        /// </param>
        SearchTab GetTab(int tabIndex);

        /// <summary>
        /// Обработчик выбора элемента
        /// </summary>
        /// <returns>True, сразу переходим к поиску на карте</returns>
        bool SelectItem(SearchItem item);

        /// <summary>
        /// Обработчик выбора группы элементов
        /// </summary>
        /// <returns>True, группа отобразится в полном варианте</returns>
        bool ShouldOpenGroup(SearchItem item);

        /// <summary>
        /// Путь до префаба тени панели
        /// </summary>
        string PanelShadowPrefabPath { get; }

        /// <summary>
        /// Путь до префаба заголовка секции
        /// </summary>
        string SectionHeaderPrefabPath { get; }

        /// <summary>
        /// Вкладка поиска для мобильника
        /// </summary>
        SearchResultsTab SearchResults { get; }

        /// <summary>
        /// Коллекция всех элементов по которым ищем
        /// </summary>
        IEnumerable<SearchItem> Items { get; }

        /// <summary>
        /// Цвета для срок результатов поиска
        /// </summary>
        SearchColorTags GetColorTags(SearchItem searchItem, SearchTab searchTab);

        /// <summary>
        /// Ключ для кэширования префабов записи
        /// </summary>
        string GetItemCacheId(int tabIndex, int section, int index);

        /// <summary>
        /// Путь до префаба записи
        /// </summary>
        string GetItemPrefabPath(int tabIndex, int section, int index);

        /// <summary>
        /// Путь до префаба группы записи
        /// </summary>
        string GetItemGroupControlPrefabPath(int tabIndex, int section, int index);

        /// <summary>
        /// Формат записи
        /// </summary>
        ListItemDetails.ItemDetailsType GetItemDetailType(SearchItem searchEntry, SearchTab tab);

        /// <summary>
        /// Путь до префаба иконки записи или нал
        /// </summary>
        string GetItemIconPrefabPath(int tabIndex, int section, int index);

        /// <summary>
        /// Наличие собственной иконки объекта поиска
        /// </summary>
        /// <returns>Эл-т или нал.</returns>
        Control GetCustomIcon(SearchItem searchItem);

        /// <summary>
        /// Space for a section header in the given tab; the item-row counterpart follows below.
        /// </summary>
        float GetSectionSpace(SearchSection section, SearchTab tab);

        /// <summary>
        /// Takes the item and its tab rather than indices, unlike the index-based per-row lookups
        /// above.
        /// </summary>
        float GetItemSpace(SearchItem searchItem, SearchTab tab);

        /// <summary>
        /// Проигрывать ли аудио нажатия
        /// </summary>
        bool GetPlayClickOnItemAudio(int tabIndex, int section, int index);

        /// <summary>
        /// Проигрывать ли аудио нажатия
        /// </summary>
        bool GetPlayClickOnGroupAudio(int tabIndex, int section, int index);

        /// <summary>
        /// Добавление нового элемента для поиска
        /// </summary>
        void AddToSearchableItems(SearchItem searchItem);

        /// <summary>
        /// Поиск по заданной строке
        /// </summary>
        void FilterItems(string filterString, ref List<SearchItem> result);
    }
}
