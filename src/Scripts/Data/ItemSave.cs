using System;

namespace TalneRex.Data
{
    /// <summary>
    /// One saved item: its place in a stack, its quantity, and its values by save key (see SaveKeys).
    /// </summary>
    [Serializable]
    public partial class ItemSave
    {
        public int _stackIndex;
        public int _quantity;
        public string[] keys = new string[0];
        public string[] values = new string[0];

        public ItemSave()
        {
        }

        public string this[string inKey]
        {
            get
            {
                int index = Array.IndexOf(keys, inKey);
                return index < 0 ? null : values[index];
            }
            set
            {
                int index = Array.IndexOf(keys, inKey);
                if (index < 0)
                {
                    index = keys.Length;
                    Array.Resize(ref keys, index + 1);
                    Array.Resize(ref values, index + 1);
                    keys[index] = inKey;
                }
                values[index] = value;
            }
        }
    }
}
