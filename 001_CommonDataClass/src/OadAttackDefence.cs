/*
 * Four outcomes: success or failure, for attack and for defence.
 */
namespace CommonDataClass
{
    public enum OadAttackDefence
    {
        AttackSuccess = 1,
        AttackFail = 2,
        DefenceSuccess = 3,
        DefenceFail = 4
    }    
}
