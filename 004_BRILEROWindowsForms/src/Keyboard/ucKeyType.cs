namespace BRILERO.Windows.Forms.Keyboard
{
    /// <summary>
    /// What a key does: types its character (Alpha), types a control character such as
    /// backspace, space or Enter (BackgroundFunction), or switches the keyboard (Function).
    /// </summary>
    public enum ucKeyType
    {
        Alpha = 0,
        BackgroundFunction = 1,
        Function = 2,
    }
}
