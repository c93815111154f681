namespace DeleteDataRecover.Helper
{
    public interface IChatElement
    {
        /// <summary>
        /// Returns this item as an Element of the HTML document.
        /// </summary>
        Element GetElement();
    }
}
