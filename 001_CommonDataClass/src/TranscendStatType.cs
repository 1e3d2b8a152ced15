/*
 * Stat kinds for transcendence: physical and magical power and defence, health and recovery.
 */
namespace CommonDataClass
{
    public enum TranscendStatType
    {
        None = 0,
        Physical_Pwr = 1,
        Physical_Def = 2,
        Magical_Pwr = 3,
        Magical_Def = 4,
        Health = 5,
        Recovery = 6
    }
}
