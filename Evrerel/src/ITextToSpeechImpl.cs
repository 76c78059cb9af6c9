/// <summary>
/// Text-to-speech backend with rate, pitch and volume, speaking in a locale, and an availability
/// check.
/// </summary>
public interface ITextToSpeechImpl
{
    float SpeechRate { get; set; }
    float Pitch { get; set; }
    float Volume { get; set; }

    void Speak(string stringToSpeak, string localeId);
    bool IsAvailable();
}
