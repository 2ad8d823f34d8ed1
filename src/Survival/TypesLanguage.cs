/*
 * Languages of the game's texts. The names are the names of the text files under Resources/lang
 * and of the flag sprites in the settings.
 */
namespace Survival
{
    public enum TypesLanguage
    {
        English,
        Russian
    }
}
