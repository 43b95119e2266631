namespace BRILERO.Windows.Forms
{
    /// <summary>

    /// Represents a paginated list to store object referece.

    /// </summary>

    /// <typeparam name="T">Specifies an object to bind.</typeparam>

    public class ucPageList<T> : ucGenericPageList<T, T>
    {

        #region Constructor ...

        public ucPageList()
        {

        }

        #endregion



        #region ucGenericPageList<T, T> Members ...



        /// <summary>
        /// The bound object and the checked-dictionary value have the same type here, so the value
        /// is stored as it is.
        /// </summary>
        protected override T GetCheckedDictionaryValue(T value)
        {

            return value;

        }

        #endregion



    }

}
