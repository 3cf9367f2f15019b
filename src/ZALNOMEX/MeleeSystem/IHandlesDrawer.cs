namespace ZALNOMEX.MeleeSystem
{
    /// <summary>
    /// Marks the weapon area components whose areas an editor draws as handles. Nothing calls a member
    /// of it, so it declares none.
    /// </summary>
    public interface IHandlesDrawer
    {
    }
}
