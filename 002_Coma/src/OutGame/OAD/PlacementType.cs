/*
 * Names the three placement kinds, Master, Monster and Tower, valued 0 to 2.
 */
namespace Coma.OutGame.OAD
{
    using Coma.Data;


    public enum PlacementType {
        Master, Monster, Tower
    }



}
