/*
 * An item record with up to MaxPassiveCount passives, each filled from a pair of columns in one
 * spreadsheet row.
 */
using TalneRex.Utility;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRItemWithPassive : SRItem
    {
        public const int MaxPassiveCount = 4;

        public SRPassive[] passives;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPassiveRecord(Spreadsheet inSheet, int inPassive1Index, int inRow)
        {
            for(int i = 0; i < MaxPassiveCount; i++)
            {
                // Passive i reads its ID from column inPassive1Index + 2i and its value from the
                // next column. With 10, passive 3 uses columns 16 and 17.
                int passiveIndex = inPassive1Index + (i * 2);
                passives[i].id = inSheet.GetString(inRow, passiveIndex++);
                passives[i].value = inSheet.GetFloat(inRow, passiveIndex++);
            }
        }
    }
}
