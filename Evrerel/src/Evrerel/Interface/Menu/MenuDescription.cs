/*
 * Contracts for a data-driven menu. A description exposes its data as a string-keyed dictionary,
 * and a builder creates Control-derived items from a path under an optional parent. Items are
 * initialized with the controller and builder, then opened and updated. The controller reports
 * enabled state, plays clicks, performs named actions, and stores named boolean, string and float
 * values.
 */
using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
    /// <summary>
    /// Описание меню
    /// </summary>
    public interface IMenuDescription
    {
        /// <summary>
        /// Данные
        /// </summary>
        Dictionary<string, object> DJson { get; }
    }

    public interface IMenuBuilder
    {
        T Create<T>(string path, Control parent = null, bool isEnabled = true) where T : Control;

        T CreateWithFullPath<T>(string path, UnityEngine.Transform parent = null, bool isEnabled = true) where T : Control;
    }

    public interface IMenuItem
    {
        void Init(IMenuController controller, IMenuBuilder builder, UnityEngine.Transform parent);
        void Open();
        void Update(IMenuController controller);

        Control Control { get; }
        float Space { get; }
        string Name { get; }
        bool IsEnabled { set; }
    }

    public interface IMenuController
    {
        event System.Action OrientationChanged;
        bool IsItemEnabled(string name);
        void PlayClick();
        void PerformAction(string name, string parameter);
        bool PerformResultAction(string name, string parameter);
        bool GetBoolean(string name);
        void SetBoolean(string name, bool value);
        string GetString(string name);
        void SetString(string name, string value);
        float GetFloat(string name);
        void SetFloat(string name, float value);
	}
}
