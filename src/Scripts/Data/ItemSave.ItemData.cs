namespace TalneRex.Data
{
    public partial class ItemSave
    {
        /// <summary>
        /// Save an item of a stack: its record ID and its place in the stack.
        /// </summary>
        public ItemSave(ItemData inData)
        {
            _stackIndex = inData._stackIndex;
            _quantity = 1;
            this[SaveKeys.DataID] = inData._sdRecord != null ? inData._sdRecord.id : null;
        }
    }
}
