/*
 * Languages the app distinguishes, with Unknown as the default zero value.
 */
namespace RenleVio.Data
{
    public enum Language
    {
        Unknown,
        Azerbaijani,
        Russian,
        English,
        Ukrainian
    }
}
