/*
 * Declares the chest record, which adds no fields to SRItem.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
namespace TalneRex.Data
{
    public class SRChest : SRItem
    {
    }
}
