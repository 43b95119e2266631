// Stand-in for SelreFen.Application.Core.TextualUnit (SelreFen framework): a free-text unit (the
// output unit of a scale function); every one shares one id and carries its own name.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit given by its text only; it converts into nothing.
    /// </summary>
    public class TextualUnit : Unit
    {
        #region Fields
        /// <summary>
        /// The id every textual unit carries.
        /// </summary>
        public const int TEXTUAL_ID = 9001;
        #endregion

        #region Constructors
        /// <summary>
        /// A textual unit showing the text.
        /// </summary>
        public TextualUnit(string name) : base(TEXTUAL_ID, name)
        {
        }
        #endregion
    }
}
