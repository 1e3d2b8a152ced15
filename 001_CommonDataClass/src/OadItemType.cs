/*
 * OAD item kinds: Attack is 1 and Healing 101.
 */
namespace CommonDataClass
{
    public enum OadItemType
    {
        Attack = 1,
        Healing = 101
    }    
}
