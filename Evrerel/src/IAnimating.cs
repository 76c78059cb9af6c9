using UnityEngine;

/// <summary>
/// Проигрывать анимацию
/// </summary>
public interface IAnimating
{
    /// <summary>
    /// Открыть плавно
    /// </summary>
    /// <returns>Аниматор анимации. Вернёт null если объект не анимируется</returns>
    Animator Open(bool fromCurrent);

    /// <summary>
    /// Открыт немедленно
    /// </summary>
    void OpenImmediately();

    /// <summary>
    /// Закрыть плавно
    /// </summary>
    /// <returns>Аниматор анимации. Вернёт null если объект не анимируется</returns>
    Animator Close(bool fromCurrent);

    /// <summary>
    /// Закрыт немедленно
    /// </summary>
    void CloseImmediately();
}
