/*
 * Login states: disabled (0), enabled (1), and UNLOADED at 2.
 */
namespace CommonDataClass
{
    public enum LoginInfoStateType
    {
        LOGIN_DISABLED = 0,
        LOGIN_ENABLED = 1,
        UNLOADED = 2
    }
}
