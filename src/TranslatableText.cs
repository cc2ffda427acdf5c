using System.Collections.Generic;

/// <summary>
/// Strings shown to the player. The game ships no translations, so each text stands for itself.
/// </summary>
static class TranslatableText
{
    /// <summary>
    /// Every text marked as one to translate.
    /// </summary>
    public static readonly HashSet<string> Marked = new HashSet<string>();

    public static void MarkTranslation(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            Marked.Add(text);
        }
    }

    public static string GetTranslation(string text, bool mark)
    {
        if (mark)
        {
            MarkTranslation(text);
        }
        return text;
    }
}
