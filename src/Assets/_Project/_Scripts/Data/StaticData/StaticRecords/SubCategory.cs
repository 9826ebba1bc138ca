/*
 * Item subcategories; Food is the only member and has value 0.
 */
namespace TalneRex.Data
{
    public enum SubCategory
    {
        Food
    }
}
