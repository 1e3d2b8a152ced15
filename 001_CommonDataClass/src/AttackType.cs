namespace CommonDataClass
{
    /// <summary>
    /// A tower's kinds of attack, each shown by its own image on the tower's card row.
    /// </summary>
    public enum AttackType
    {
    }
}
