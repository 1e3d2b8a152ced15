/*
 * Kinds of object on an OAD map: master, monster, tower.
 */
namespace CommonDataClass
{
    public enum OadMapObjectType
    {
        Master = 1,
        Monster = 2,
        Tower = 3
    }    
}
