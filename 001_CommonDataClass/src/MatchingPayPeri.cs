/*
 * Whether a matching is Free (0) or Pay (1).
 */
namespace CommonDataClass
{
    public enum MatchingPayPeri
    { 
        Free = 0,
        Pay = 1
    }

}
