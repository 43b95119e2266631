namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A touch gesture at a point of the control.
    /// </summary>
    public delegate void GestureEventHandler(object sender, GestureEventArgs e);
}
