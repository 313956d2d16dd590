/*
 * Returns the translation of a text for the given language.
 */
namespace jalteza.Common.Utilities
{
    public interface IErpTranslationService
    {
        string GetTranslation(string language, string textToTranslate);
    }
}
