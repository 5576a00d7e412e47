/*
 * Holds the text the channels are expected to show after master loss.
 */
namespace Torrimex.Toolkit.LanguageTranslation
{
    public static class LT
    {
        public const string NoValue = "No value";
    }
}
