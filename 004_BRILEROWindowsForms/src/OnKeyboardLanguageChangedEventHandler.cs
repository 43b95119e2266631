namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The full keyboard switched its input language.
    /// </summary>
    public delegate void OnKeyboardLanguageChangedEventHandler(bool isChinese);
}
