/// <summary>
/// Supported languages, numbered 1 to 14. The default 0 matches no member.
/// </summary>
public enum LocalizationLanguage
{
    english = 1,
    french = 2,
    italian = 3,
    german = 4,
    spanish = 5,
    simplifiedChinese = 6,
    japanese = 7,
    russian = 8,
    korean = 9,
    brazilianPortuguese = 10,
    polish = 11,
    turkish = 12,
    czech = 13,
    dutch = 14
}
